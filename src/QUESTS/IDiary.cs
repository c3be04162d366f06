/*
 * Declares an empty interface in the quests namespace, with no members.
 */
namespace CyreLor.QUESTS
{
    public interface IDiary
    {
    }
}
