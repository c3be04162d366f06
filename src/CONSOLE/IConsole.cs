namespace CyreLor.CONSOLE
{
    /// <summary>
    /// The developer console service; its subscribers get the Cheat messages.
    /// </summary>
    public interface IConsole : IStatic
    {
    }
}
