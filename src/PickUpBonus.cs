/*
 * Bonus pick-up that applies an impact to the first IBuffInteractor under the touching collider
 * whose type matches this bonus. When no impact type is set in the inspector, Start fetches the
 * type, interactor type and settings from the pick-up storage using this object's name.
 */
using UnityEngine;


namespace CyreLor
{
	
	public class PickUpBonus : PickUpBase
	{
		[SerializeField]
		private ImpactType type;

		[SerializeField]
		private BuffInteractorType interactorType;

		
		
		private ISettingsContainer container;
		private ISettingsContainer Container
		{
			get
			{
				 // Looked up again on every access, not cached.
				 container = GetComponent<ISettingsContainer>();

				 return container;
			}
		}


		protected override void Start()
		{
			base.Start();
			// Forces the bonus to be hidden after pickup, whatever the inspector value is.
			SetActiveAfterInteract = true;

			if (type == ImpactType.None)
			{
				var s = StaticType.PickUpStorage.Instance<IPickUpStorage>().GetSettings(name);
				type = s.Type;
				interactorType = s.InteractorType;
				if (Container != null)
					Container.SetSettings(s.Settings);
			}
		}

		protected override bool Interact(Collider collider)
		{
			var comps = collider.GetComponentsInChildren<IBuffInteractor>();

			if (comps != null && comps.Length > 0)
			{
				for (int i = 0; i < comps.Length; i++)
				{
					if (comps[i].Type == interactorType)
					{
						// Reads the settings through Container.
						var impact = ImpactFactory.CreateImpact(type, Container.GetSettings());
						// Only the first matching interactor receives the impact.
						comps[i].Interact(impact);
						return true;
					}
				}
			}

			return false;
		}
	}
}
