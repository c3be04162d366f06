namespace CyreLor
{
    /// <summary>
    /// Who pays prices and gets rewards: the owner of the player data collections.
    /// </summary>
    public interface IPayer
    {
        T GetDatas<T>(ReferenceType type) where T : DataCollection;

        long GetDependence(ReferenceType dependenceReferenceType, string dependenceReferenceId);
    }
}
