/*
 * A static service that adds no members beyond those of IStatic.
 */
namespace CyreLor
{
    public interface ITutorial : IStatic
    {
    }
}
