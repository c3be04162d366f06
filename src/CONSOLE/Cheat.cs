namespace CyreLor.CONSOLE
{
    /// <summary>
    /// Console commands. The console matches the lowercased names and maps an unknown command to
    /// value 0, so Empty stays first.
    /// </summary>
    public enum Cheat
    {
        Empty,
        Credits,
        Debug,
        Expa,
        SetMap,
        Slomo
    }
}
