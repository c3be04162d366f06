namespace CyreLor
{
    /// <summary>
    /// Follows the page changes: the current page and the one before it.
    /// </summary>
    public interface IGameStateHandler : IStatic
    {
        Page CurrentPage { get; }

        Page LastPage { get; }
    }
}
