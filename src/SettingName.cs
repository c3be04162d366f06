namespace CyreLor
{
    /// <summary>
    /// The named parameters of units, weapons, bonuses and levels.
    /// Config data stores these as numbers ("settingName"), so the values are fixed: add new members
    /// at the end only.
    /// </summary>
    public enum SettingName
    {
        None = 0,
        Accelerate = 1,
        Ammunition = 2,
        AngularSpeed = 3,
        Cage = 4,
        Cooldown = 5,
        Count = 6,
        Damage = 7,
        Discount = 8,
        Duration = 9,
        Earning = 10,
        HP = 11,
        Health = 11,
        LifeTime = 13,
        MouseSensitivity = 14,
        OfflineEarning = 15,
        RPM = 16,
        Radius = 17,
        Scatter = 18,
        Scope = 19,
        Speed = 20,
        Turn = 21
    }
}
