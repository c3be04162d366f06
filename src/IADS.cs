using System;

namespace CyreLor
{
    /// <summary>
    /// An ad network: starts it, tells whether a placement has an ad ready and shows it; the
    /// callback gets true when the ad ran to its end (rewarded: the reward was earned).
    /// </summary>
    public interface IADS : IStatic
    {
        void Init();

        bool AdAvailable(string placementId);

        void ShowAds(string placementId, Action<bool> action = null);
    }
}
