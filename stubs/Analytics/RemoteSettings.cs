// Stand-in for Unity Analytics' RemoteSettings (namespace UnityEngine): no remote config, so every key reads as its default.
using System;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static event Action Updated;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return defaultValue;
        }
    }
}
