/*
 * Declares award kinds with no named members, so only cast values exist.
 */
namespace CyreLor
{
    public enum AwardType
    {
    }
}
