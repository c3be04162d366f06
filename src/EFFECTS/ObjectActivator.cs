/*
 * Shows this object only while the right-hand fire button is pressed or held, and hides it for any
 * other mode. It subscribes to the weapon behavior for input and starts hidden. Reaction is called
 * directly by the weapon, so it still arrives while this object is inactive.
 */
using UnityEngine;
using CyreLor.WEAPONS;

namespace CyreLor.EFFECTS
{
	public class ObjectActivator : MonoBehaviour, ISubscriber
	{

		[SerializeField] private WeaponBehavior weaponBehavior;
		
		public string Description 
		{ 
			get {
				return name;
			}
			set {name = value;}
		}

		public void Reaction (Message type, params object[] parameters)
		{
			switch (type){
				case Message.Input:
					// Other buttons are ignored and leave the current state unchanged.
					if (parameters.Get<ButtonKey>(0) == ButtonKey.RightHandFire){
						ButtonMode mode = parameters.Get<ButtonMode>(0);
						if (mode == ButtonMode.Hold || mode == ButtonMode.Press){
							Enable(true);
						} else {
							Enable(false);
						}
					}
					break;
			}
		}

		private void Start()
		{
			if (weaponBehavior != null) weaponBehavior.AddSubscriber(this);
			Enable (false);
		}

		private void Enable (bool value)
		{
			gameObject.SetActive (value);
		}
	}
}
