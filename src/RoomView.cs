/*
 * Holds inspector references to a room's state, door, wall and workspace objects. It logs a
 * warning naming the room when the room is clicked.
 */
using UnityEngine;


namespace CyreLor
{
	public class RoomView : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] states;

		
		[SerializeField]
		private GameObject[] doors;
		
		[SerializeField]
		private GameObject[] wallsFull;
		[SerializeField]
		private GameObject[] wallsPart;

		[SerializeField]
		private GameObject[] workSpaces;
		
		
		/// <summary>
		/// Unity sends OnMouseDown only if this object has a collider.
		/// </summary>
		private void OnMouseDown()
		{
			Debug.LogWarningFormat("Down on: {0}", name);
		}
	}

}
