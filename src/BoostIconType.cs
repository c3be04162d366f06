/*
 * Declares boost icon kinds with no named members; only cast values exist.
 */
namespace CyreLor
{
    public enum BoostIconType
    {
    }
}
