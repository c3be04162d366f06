/*
 * Keeps the primary weapon loadout as a fixed number of slots (StackBase), each loaded from and
 * saved to its own SaveInt, with -1 marking an empty slot. From the slots it derives a battle
 * stack used in play. Messages from the UI and the scene manager edit slots, rebuild the battle
 * stack, or pop its front. Each change of the active weapon goes to subscribers as
 * StackWeaponTaken with the slot, the front weapon ID and the battle stack. Start links the
 * controller with the UI both ways, and Awake registers it in StaticContainer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class StackController : MonoBehaviour, IStackController
	{
		[SerializeField] private bool refreshOnHiding;
		[SerializeField] private int[] startItems;


		private List<ISubscriber> subscribers;
		private List<StackItem> stackBase;
		[SerializeField] private int[] debugWeaponID;
		private List<StackItem> stackBattle;

		public int GetSlotID(int weaponID)
		{
			// Returns the first slot that holds weaponID, or -1; with -1 as the argument it finds
			// the first empty slot.
			for (int i = 0; i < StackBase.Count; i++)
			{
				if (weaponID == StackBase[i].WeaponID)
				{
					return i;
				}
			}
			return -1;
		}

		private void RefreshDebugData()
		{
		}

		public int GetWeaponID(int slotID)
		{
			if (slotID < 0 || slotID >= StackBase.Count)
			{
				Debug.Log("[Stack Controller] Slot Id is " + slotID + " not valid to Stack count " + StackBase.Count);
				return -1;
			}
			return StackBase[slotID].WeaponID;
		}

		public string Description { get { return "[StackController] " + name; } set { name = value; } }

		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (Subscribers.Contains(subscriber))
			{
				return;
			}

			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message type, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(type, parameters);
			}
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.EntitySell:
					// This turns the sold weapon's ID into its slot index, then empties that slot
					// and saves it.
					int weaponIdForSale = GetSlotID(parameters.Get<int>(0));
					if (weaponIdForSale != -1)
					{
						AddToStack(-1, weaponIdForSale);
						Debug.Log("[Stack Controller] Sell item and set ID " + -1 + " to slot " + weaponIdForSale);
					}
					break;
				case Message.WeaponChase:
					int newWeaponID = parameters.Get<int>(0);
					int slotNumber = parameters.Get<int>(1);

					WeaponSlot weaponSlot = parameters.Get<WeaponSlot>(0);

					if (weaponSlot == WeaponSlot.Primary)
					{
						AddToStack(newWeaponID, slotNumber);
					}
					break;
				case Message.AddToStackNew:
					if (parameters.Get<bool>(0))
					{
						var weaponID = parameters.Get<int>(0);
						var type = parameters.Get<ItemShopType>(0);

						if (type == ItemShopType.ItemPrimary)
						{
							Debug.Log("[StackController] add to stack from shop " + weaponID + "");
							AddNewWeapon(weaponID);
						}
					}
					break;
				case Message.SetWeapon:

					Debug.Log(name + ": reaction on " + message + "; parameters: " + parameters.ToStringDebug() + "; Stack: " + StackBattle.Count, this);

					Event(Message.StackWeaponTaken, new object[] {
						WeaponSlot.Primary, // weapon slot
						StackBattle[parameters.Get<int>(0)].WeaponID, // new weapon id,
						StackBattle // new stack
					});

					break;
				case Message.WeaponDropped:

					Debug.Log(name + ": reaction on " + message + "; parameters: " + parameters.ToStringDebug() + "; Stack: " + StackBattle.Count, this);

					// Dropping a weapon pops the front of the battle stack. The next weapon
					// becomes current, or -1 when none is left; StackBase is unchanged.
					if (StackBattle.Count > 0)
					{
						StackBattle.RemoveAt(0);
					}

					int weaponId = StackBattle.Count > 0 ? StackBattle[0].WeaponID : -1;

					Event(Message.StackWeaponTaken, new object[] {
						WeaponSlot.Primary, // weapon slot
						weaponId, // new weapon id
						StackBattle // new stack
					});

					break;

				case Message.LevelLoaded:
					Refresh();
					break;

				case Message.GamePhase:
					// With refreshOnHiding set, a phase value of 3 rebuilds the battle stack in
					// the same way as a level load.
					if (refreshOnHiding && parameters.Get<int>(0) == 3)
					{
						Refresh();
					}
					break;

				case Message.DeselectSlot:
					DeselectSlot(parameters.Get<int>(0));
					break;
				case Message.SetStackElements:
					// Only a request (false) is answered, and the reply carries true, so a reply
					// that reaches this method again is ignored.
					if (!parameters.Get<bool>(0))
					{
						Event(Message.SetStackElements, new object[] {
							true, // true - for output
								GetWeaponIDList()
						});
					}
					break;
				case Message.RefreshDebug:
					RefreshDebugValues();
					break;
			}
		}

		private void AddNewWeapon(int newWeaponID)
		{
			// A weapon already in a slot is ignored. Otherwise it takes the first empty slot, or
			// replaces slot 0 when all slots are full, and StackChange reports the slot and the
			// ID.
			if (GetSlotID(newWeaponID) == -1)
			{
				for (int i = 0; i < StackBase.Count; i++)
				{
					if (StackBase[i].WeaponID == -1)
					{
						AddToStack(newWeaponID, i);
						Event(Message.StackChange, new object[]
						{
						WeaponSlot.Primary, // weapon slot
						i, // replaceable weapon index
						newWeaponID // weapon id to replace
						});
						Debug.Log("[StackController] add to stack from shop " + newWeaponID + " to slot " + i);
						return;
					}
				}

				AddToStack(newWeaponID, 0);
				Event(Message.StackChange, new object[]
				{
					WeaponSlot.Primary, // weapon slot
					0, // replaceable weapon index
					newWeaponID // weapon id to replace
				});
				Debug.Log("[StackController] add to stack from shop " + newWeaponID + " to slot " + 0);
			}
		}

		private List<int> GetWeaponIDList()
		{
			List<int> listWeaponID = new List<int>();
			for (int i = 0; i < StackBase.Count; i++)
			{
				listWeaponID.Add(StackBase[i].WeaponID);
			}
			return listWeaponID;
		}

		private void DeselectSlot(int slotID)
		{
			// Out-of-range IDs are ignored, and the slot is emptied in memory only, without a
			// save.
			if (slotID >= 0 && slotID < StackBase.Count)
			{
				StackBase[slotID].WeaponID = -1;
				Debug.Log("[Stack Controller] Deselected slot number " + slotID + " to weapon ID -1");
			}
		}

		public bool IsEmpty { get { return false; } }


		public StaticType StaticType { get { return global::CyreLor.StaticType.StackController; } }

		public void SaveInstance()
		{
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(StaticType, null);
		}

		private List<StackItem> StackBattle
		{
			get
			{
				if (stackBattle == null)
				{
					stackBattle = new List<StackItem>();
				}

				return stackBattle;
			}
		}

		public List<StackItem> StackBase
		{
			get
			{
				if (stackBase == null)
				{
					// Built on first access and needs the Profile static instance. Each slot loads
					// its saved weapon; startItems gives the default for the slots it covers, and
					// the rest default to -1. E.g. Slots 4 and startItems {5, 7} give defaults 5,
					// 7, -1, -1. debugWeaponID mirrors the result.
					stackBase = new List<StackItem>(StaticType.Profile.Instance<IProfile>().Slots);
					for (int i = 0; i < StaticType.Profile.Instance<IProfile>().Slots; i++)
					{
						var save = new SaveInt(SaveKey.Slot, i);
						int item = startItems.Length > i ? startItems[i] : -1;
						save.SetDepth(new SaveInt(SaveKey.Weapon, item));
						save.Load(item);
						stackBase.Add(new StackItem((int)save.Value));
						Debug.Log("[Stack Controller] Loaded slot number " + i + " with weapon ID " + stackBase[i].WeaponID);
					}
					debugWeaponID = new int[stackBase.Count];
					for (int i = 0; i < debugWeaponID.Length; i++)
					{
						debugWeaponID[i] = stackBase[i].WeaponID;
					}
				}
				return stackBase;
			}
		}

		public bool Contains(int weaponID)
		{
			for (int i = 0; i < StackBase.Count; i++)
			{
				if (StackBase[i].WeaponID == weaponID)
				{
					return true;
				}
			}

			return false;
		}

		private void Awake()
		{
			for (int i = 0; i > startItems.Length; i++)
			{
				AddNewWeapon(startItems[i]);
			}
			DontDestroyOnLoad(this);
			SaveInstance();
		}

		private void Start()
		{
			StaticType.UI.AddSubscriber(this);
			StaticType.SceneManager.AddSubscriber(this);
			AddSubscriber(StaticType.UI.Instance());
		}

		private void Refresh()
		{
			StackBattle.Clear();

			// The battle stack becomes the leading run of filled slots, so slot 0's weapon is the
			// active one.
			StackBattle.AddRange(NormaliseStack(StackBase));

			Event(Message.StackWeaponTaken, new object[] {
				WeaponSlot.Primary, // weapon slot
				StackBattle.Count > 0 ? StackBattle[0].WeaponID : -1, // new weapon id
				StackBattle // new stack
			});
		}

		public List<StackItem> NormaliseStack()
		{
			return NormaliseStack(stackBase);
		}

		public static List<StackItem> NormaliseStack(List<StackItem> stackBase)
		{
			var ns = new List<StackItem>();

			var noneIndex = 0;
			// Copies slots up to the first -1 and stops; e.g. {3, 8, -1, 2} gives {3, 8}, so
			// weapons after a gap are left out.
			for (int i = 0; i < stackBase.Count; i++)
			{
				if (stackBase[i].WeaponID == -1)
				{
					noneIndex = stackBase.Count - i;
					break;
				}
				ns.Add(stackBase[i]);
			}

			return ns;
		}

		private void OnDestroy()
		{
			StaticType.UI.RemoveSubscriber(this);
			StaticType.SceneManager.RemoveSubscriber(this);

			DeleteInstance();
		}

		public void AddToBattleStack(int weaponId)
		{
			// The new weapon goes in front and becomes current; StackBase and the saves are
			// untouched.
			StackBattle.Insert(0, new StackItem(weaponId));
			Event(Message.StackWeaponTaken, new object[] {
				WeaponSlot.Primary, // weapon slot
				weaponId, // new weapon id
				StackBattle // new stack
			});
		}

		private void AddToStack(int weaponId, int slotId)
		{
			// Slots past the end are ignored. The weapon is first cleared from any other slot so
			// that one ID holds one slot; then this slot is replaced and written to its save.
			if (slotId >= StackBase.Count)
			{
				return;
			}

			for (int i = 0; i < StackBase.Count; i++)
			{
				if (StackBase[i].WeaponID == weaponId)
				{
					StackBase[i].WeaponID = -1;
				}
			}

			// debugWeaponID is sized when StackBase is built, and the StackBase accesses above
			// have already forced that.
			debugWeaponID[slotId] = weaponId;
			StackBase[slotId] = new StackItem(weaponId);

			var save = new SaveInt(SaveKey.Slot, slotId);
			save.SetDepth(new SaveInt(SaveKey.Weapon, weaponId));
			save.Save();
		}

		public void RefreshDebugValues()
		{
			for (int i = 0; i < StackBase.Count; i++)
			{
				debugWeaponID[i] = StackBase[i].WeaponID;
			}
		}
	}
}
