/*
 * Declares an enum with no members, so only its default zero exists.
 */
namespace CyreLor.QUESTS
{
    public enum QuestType
    {
    }
}
