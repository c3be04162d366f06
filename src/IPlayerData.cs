namespace CyreLor
{
    /// <summary>
    /// The local player's data.
    /// </summary>
    public interface IPlayerData : IStatic
    {
        int Weapon { get; }

        void Suicide();
    }
}
