/*
 * Points obj from input axes. Axis messages from the static input source set the negated x or z of
 * axisInput, and Update slerps obj.forward toward that vector. It subscribes to input in Start and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;


namespace CyreLor.WEAPONS
{
	[AddComponentMenu("CyreLor/Weapons/Aiming-Manual")]
	public class AimingSystemManual : AimingSystemBase
	{
		[SerializeField] private Axis xAxis;
		[SerializeField] private Axis yAxis = Axis.Vertical;

		[SerializeField] private Vector3 axisInput = new Vector3();
	
		
		public override void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.Axis:
					// An axis that matches neither xAxis nor yAxis is ignored.
					Axis axis = parameters.Get<Axis>(0);
					
					if (axis == xAxis)
					{
						axisInput.x = -parameters.Get<float>(0);
					}
					else if (axis == yAxis)
					{
						axisInput.z = -parameters.Get<float>(0);
					}
					
					break;
			}
		}
		
		private void Start()
		{
			StaticType.Input.AddSubscriber(this);
		}
		private void OnDestroy()
		{
			StaticType.Input.RemoveSubscriber(this);
		}


		private void Update()
		{
			obj.forward = Vector3.Slerp(obj.forward, axisInput, Time.deltaTime * speed);
		}
	}
}
