/*
 * Declares a quest interface with no members beyond those inherited from IEntity.
 */
namespace CyreLor.QUESTS
{
    public interface IQuest : IEntity
    {
    }
}
