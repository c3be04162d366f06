/*
 * A static drag-and-drop service: drags start and end on a draggable object, and drops go to a
 * droppable target.
 */
using System;

namespace CyreLor
{
    public interface IDragAndDropController : IStatic
    {
        Action<IDraggableObject> OnSetDraggable { get; set; }
        void StartDragObject(IDraggableObject draggableObject);
        void EndDragObject(IDraggableObject draggableObject);
        void DropObject(IDroppableObject droppableObject);
    }
}
