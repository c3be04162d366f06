/*
 * Empty component type with no fields or behaviour.
 */
using UnityEngine;


namespace CyreLor
{
	
	public class WorkSpaceView : MonoBehaviour
	{
	}

}
