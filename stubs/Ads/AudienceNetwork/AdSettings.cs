// Stand-in for Audience Network's AdSettings: adding a test device just returns.
namespace AudienceNetwork
{
    public static class AdSettings
    {
        public static void AddTestDevice(string deviceId)
        {
        }
    }
}
