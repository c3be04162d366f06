// Stand-in for Google Mobile Ads' MobileAds and AdRequest: initialising and building a request just return.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : System.EventArgs
    {
        public string Message { get; set; }
    }
}
