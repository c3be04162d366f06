namespace CyreLor
{
    /// <summary>
    /// The UI pages; a window shows on the pages it lists.
    /// Config data stores these as numbers ("pageOnClick"), so the values are fixed: add new members
    /// at the end only.
    /// </summary>
    public enum Page
    {
        None = 0,
        // Same value as None: windows test for it when the page parameter is absent.
        none = None,
        ApplyExit = 1,
        Base = 2,
        Battle = 3,
        BonusInfo = 4,
        BoostShop = 5,
        Career = 6,
        ChestOpen = 7,
        CongratulatePrice = 8,
        Congratulation = 9,
        CongratulationBoost = 10,
        CongratulationFeature = 11,
        CongratulationReward = 12,
        CongratulationRoulette = 13,
        CurrencyExchange = 14,
        DailyBonus = 15,
        EditUserName = 16,
        Equipment = 17,
        ExitMenu = 18,
        GameMode = 19,
        GemShop = 20,
        GetADSFree = 21,
        GlobalMap = 22,
        Inventory = 23,
        LevelUp = 24,
        Loading = 25,
        LoadingScreen = 26,
        Login = 27,
        Main = 28,
        NewResearch = 29,
        OfflineEarning = 30,
        Order = 31,
        PrivatePolicy = 32,
        Quests = 33,
        RandomBonus = 34,
        RateUs = 35,
        Respawn = 36,
        Result = 37,
        Roulette = 38,
        Settings = 39,
        Shop = 40,
        SkinOffer = 41,
        TimeInformer = 42,
        UnitFreeUpgrade = 43,
        UnitFreeUpgradeWow = 44,
        VIP = 45,
        Window = 46,
        // Pages that only the scene names (its buttons and windows' page lists).
        Tournament = 47,
        UpgradeCongratulate = 48,
        Achievements = 49
    }
}
