/*
 * Builds one room view per room in a department's data and parents each one under roomsRoot. If
 * the department has no rooms, it first adds a room from the reference's RoomReference and logs an
 * error.
 */
using UnityEngine;


namespace CyreLor
{
	public class DepartmentView : MonoBehaviour
	{
		[SerializeField]
		private Transform roomsRoot;

		
		public void Create(ReferenceDepartment reference, DataDepartment data)
		{
			
			if (data.Rooms.Items.Count == 0)
			{
				data.Rooms.Add(reference.RoomReference);
				Debug.LogError("data.Rooms.Add(reference.RoomReference);");
			}
			
			foreach (DataRoom room in data.Rooms.Items)
			{
				CreateRoom(room);
			}
		}

		private void CreateRoom(DataRoom data)
		{
			// The prefab path comes from the room's reference. A room with Id 3 gets a name that
			// starts with "(3)" and continues with its ReferenceId.
			RoomView view = Instantiate<RoomView>(Resources.Load<RoomView>(data.Reference.Prefab));
			view.name = "(" + data.Id + ")" + data.ReferenceId;
		
			view.transform.SetParent(roomsRoot, false);
		}
	}

}
