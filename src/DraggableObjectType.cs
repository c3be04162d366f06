/*
 * Declares draggable object kinds; Unit, value 0, is the only one.
 */
namespace CyreLor
{
    public enum DraggableObjectType
    {
        Unit
    }
}
