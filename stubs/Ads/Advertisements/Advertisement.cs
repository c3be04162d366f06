// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready once initialised; a show finishes (FakeAds: fails).
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            return isInitialized ? PlacementState.Ready : PlacementState.NotAvailable;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            // The result callback runs at once inside Show, unlike Unity Ads, which reports it
            // after the ad has played.
            var result = !isInitialized || FakeAds.TakeFailure() ? ShowResult.Failed : ShowResult.Finished;
            showOptions?.resultCallback?.Invoke(result);
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public enum PlacementState
    {
        Ready,
        NotAvailable,
        Disabled,
        Waiting,
        NoFill
    }
}
