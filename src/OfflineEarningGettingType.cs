namespace CyreLor
{
    /// <summary>
    /// How offline earnings are collected: plain (x1), for an ad (x2) or for gems (x3).
    /// </summary>
    public enum OfflineEarningGettingType
    {
        Usual,
        Ads,
        Gems
    }
}
