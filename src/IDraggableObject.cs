namespace CyreLor
{
    /// <summary>
    /// Something the player can drag: its kind, the icon shown under the pointer, and the call it
    /// gets when it is dropped.
    /// </summary>
    public interface IDraggableObject
    {
        DraggableObjectType Type { get; }
        string Icon { get; }
        void OnDropObject();
    }
}
