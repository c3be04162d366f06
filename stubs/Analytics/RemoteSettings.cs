// Stand-in for Unity Analytics' RemoteSettings (namespace UnityEngine): no remote config, so every key reads as 0.
using System;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static event Action Updated;

        public static int GetInt(string key)
        {
            return 0;
        }
    }
}
