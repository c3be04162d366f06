namespace CyreLor
{
    /// <summary>
    /// Turns the UI's battle requests into level load requests.
    /// </summary>
    public interface IGameOrderLogic : IStatic
    {
    }
}
