namespace CyreLor
{
    /// <summary>
    /// A step a weapon runs on use.
    /// </summary>
    public interface IWeaponAction
    {
        void Execute();
    }
}
