namespace CyreLor
{
    /// <summary>
    /// A drop target; it receives the dragged object.
    /// </summary>
    public interface IDroppableObject
    {
        void OnDropObject(IDraggableObject draggableObject);
    }
}
