namespace CyreLor
{
    /// <summary>
    /// Stored weapon data by model name.
    /// </summary>
    public interface IWeaponStorage : IStatic
    {
        IWeaponData GetSettings(string name);
    }
}
