namespace CyreLor
{
    /// <summary>
    /// Display names of the weapons, by weapon id. The code names none, so an id shows as its
    /// number.
    /// </summary>
    public enum WeaponName
    {
    }
}
