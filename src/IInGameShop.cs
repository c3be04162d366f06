/*
 * A static shop service with no members beyond those of IStatic.
 */
namespace CyreLor
{
    public interface IInGameShop : IStatic
    {
    }
}
