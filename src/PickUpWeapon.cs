/*
 * Weapon pick-up that is accepted only when the touching object has an IWeaponSwitcher whose
 * GetWeapon takes this object. Plain trigger contacts pass force as false, and unit-driven calls
 * pass true.
 */
using UnityEngine;


namespace CyreLor
{
	public class PickUpWeapon : PickUpBase
	{
		protected override bool Interact(Collider collider, bool force)
		{
			var switcher = collider.gameObject.GetComponent<IWeaponSwitcher>();

			if (switcher != null)
			{
				Debug.LogFormat(this, "[{0}] Interact: [{1}], Force: [{2}]", name.FormatString("color:green"), collider.name.FormatString("color:cyan"), force.ToString().FormatString("color:white"));
				
				if (switcher.GetWeapon(this.gameObject, force))
				{
					// The base result is always true and is not used here.
					base.Interact(collider);
					return true;
				}
			}
			
			return false;
		}

		protected override bool Interact(Collider collider)
		{
			return Interact(collider, false);
		}

	}
}
