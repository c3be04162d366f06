/*
 * Tracks the one object currently being dragged. Every assignment to DraggableObject, including
 * null, sends a DragEvent to the UI and invokes OnSetDraggable.
 */
using System;
using UnityEngine;

namespace CyreLor
{
	public class DragAndDropController : StaticBehaviour, IDragAndDropController
	{
		public Action<IDraggableObject> OnSetDraggable { get; set; }

		public override StaticType StaticType
		{
			get { return StaticType.DragAndDropController; }
		}

		private IDraggableObject draggableObject;
		private IDraggableObject DraggableObject
		{
			get
			{
				return draggableObject;
			}
			set
			{
				draggableObject = value;

				ExtensionsBase.Reaction(StaticType.UI, Message.DragEvent, draggableObject);

				if(OnSetDraggable != null)
					OnSetDraggable(draggableObject);
			}
		}

		public void StartDragObject(IDraggableObject draggableObject)
		{
			DraggableObject = draggableObject;
		}

		public void EndDragObject(IDraggableObject draggableObject)
		{
			// An end reported by some other object is ignored, so it cannot cancel the current
			// drag.
			if(DraggableObject != draggableObject)
				return;

			DraggableObject = null;
		}

		public void DropObject(IDroppableObject droppableObject)
		{
			if(DraggableObject != null)
			{
				DraggableObject.OnDropObject();
				
				if(droppableObject != null)
				{
					droppableObject.OnDropObject(DraggableObject);
				}
			}

			// Cleared even when nothing was dragged, so a drop always sends a null DragEvent.
			DraggableObject = null;
		}
	}
}
