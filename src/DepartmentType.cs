/*
 * Declares department kinds with no named members; only cast values exist.
 */
namespace CyreLor
{
    public enum DepartmentType
    {
    }
}
