/*
 * Declares a quests controller interface that adds nothing to IStatic.
 */
namespace CyreLor.QUESTS
{
    public interface IQuestsController : IStatic
    {
    }
}
