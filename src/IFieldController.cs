/*
 * A static service with no members beyond those of IStatic.
 */
namespace CyreLor
{
    public interface IFieldController : IStatic
    {
    }
}
