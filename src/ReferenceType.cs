namespace CyreLor
{
    /// <summary>
    /// The kinds of config tables and of player data collections.
    /// Config data stores these as numbers ("type", "resourceType", ...), so the values are fixed:
    /// add new members at the end only.
    /// </summary>
    public enum ReferenceType
    {
        None = 0,
        Resources = 1,
        Strings = 2,
        Purchases = 3,
        Bools = 4,
        Longs = 5,
        Actions = 6,
        CardSlots = 7,
        Cards = 8,
        CounterRewards = 9,
        Cubes = 10,
        Department = 11,
        Features = 12,
        LevelSettings = 13,
        Members = 14,
        PermatentBonuses = 15,
        Prices = 16,
        Quests = 17,
        RandomBonuses = 18,
        Ranks = 19,
        Rewards = 20,
        Room = 21,
        Roulettes = 22,
        Scenes = 23,
        Seasons = 24,
        Settings = 25,
        Slots = 26,
        Spawns = 27,
        TimeBonuses = 28,
        TimeWarps = 29,
        Tops = 30,
        Towers = 31,
        Tutorials = 32,
        Units = 33,
        Weapons = 34,
        Workplace = 35
    }
}
