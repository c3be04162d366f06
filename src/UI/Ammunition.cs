/*
 * Shows the current Cage and Ammunition values as "cage/ammunition" text. It listens to the game
 * manager, and to the weapons of the current or newly chosen unit, so that UpdateAmmo messages
 * reach it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class Ammunition : MonoBehaviour, ISubscriber
	{
		[SerializeField] private Text shells;

		private void Start()
		{
			StaticType.GameManager.Instance<IGameManager>().AddSubscriber(this);
			SetCurrent(StaticType.GameManager.Instance<IGameManager>().Current);
		}

		private void SetCurrent(IUnitController current)
		{
			// With no current unit at Start, nothing is subscribed until a Choose message arrives.
			if (current != null)
			{
				current.AddSubscriberToWeapons(this);
			}
		}

		public string Description { get { return name; } set { name = value; } }

		private void UpdateAmmo(Settings settings)
		{
			ColoredDebug.Log(name + " [Update Ammo:] " + settings, this, "yellow");
			shells.text = settings[SettingName.Cage].current + "/" + settings[SettingName.Ammunition].current;
		}

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.UpdateAmmo:
					UpdateAmmo(
						parameters.Get<Settings>(0)
					);
					break;
				case Message.Choose:
					SetCurrent(
						parameters.Get<PController>(0)
					);
					break;
			}
		}
	}
}
