namespace CyreLor
{
    /// <summary>
    /// Keeps fractured objects by id and explodes them over the network.
    /// </summary>
    public interface IFracturedContainer : IStatic
    {
    }
}
