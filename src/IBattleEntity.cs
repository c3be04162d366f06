namespace CyreLor
{
    /// <summary>
    /// An entity that takes part in battle.
    /// </summary>
    public interface IBattleEntity
    {
    }
}
