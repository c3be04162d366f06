// Test-only switches of the ad network stand-ins (AdMob, Audience Network, Unity Ads): nothing but a test's own call sets them.

/// <summary>
/// An ad shown while Fail is true, or the one next shown after FailNext was set, ends without a completed view.
/// </summary>
public static class FakeAds
{
    /// <summary>Every show fails while this is true.</summary>
    public static bool Fail;

    /// <summary>The next show fails; that show clears it.</summary>
    public static bool FailNext;

    internal static bool TakeFailure()
    {
        var failed = Fail || FailNext;
        FailNext = false;
        return failed;
    }
}
