/*
 * Game-wide manager that tracks unit controllers, the currently chosen unit, and a daily counter
 * kept in profile data. ProfileLoaded triggers the daily check, AddMoney adds one gold, and Start
 * subscribes the manager to UI messages. SetCurrent announces a new choice with the Choose
 * message, and two query methods pick another registered unit either by view angle or by distance.
 * Many game-specific methods are virtual and return neutral values here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class GameManager : StaticBehaviour, IGameManager
	{
		[SerializeField] private bool multiplayer;
		[SerializeField] private List<IUnitController> units = new List<IUnitController>();
		private DataResource dataTimeDaily;
		private DataLong dataDaily;

		public GameManager() : base() { }

		public override void Reaction(Message message, object[] parameters)
		{
			switch (message)
			{
				case Message.ToBattle:
					break;

				case Message.ProfileLoaded:
					CheckDaily();
					break;

				case Message.AddMoney:
					ReferenceType.Resources.GetData<DataResource>("resources.gold").Increment(1);
					break;
			}
		}

		public override StaticType StaticType
		{
			get
			{
				return StaticType.GameManager;
			}
		}

		private void CheckDaily()
		{
			dataDaily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
			dataTimeDaily = ReferenceType.Resources.GetData<DataResource>("resources.time.daily");

			// A stored time of zero means there is no daily mark yet, so the time is stamped and
			// the counter starts at 1.
			if (dataTimeDaily.Value == 0)
			{
				dataTimeDaily.Set(ExtensionsBase.CurrentTime());
				dataDaily.Set(1);
			}
			else
			{
				// The thresholds are 86400 and 172800 in the units CurrentTime returns. A gap of
				// 108000 lies between them, so the counter goes up by one and the time is stamped
				// again; a gap above 172800 resets the counter to 1.
				double dif = ExtensionsBase.CurrentTime() - dataTimeDaily.Value;

				if (dif < 24 * 3600) return; // меньше 24 часов
				else if (dif >= 24 * 3600 && dif <= 48 * 3600) // меньше 48 часов
				{
					dataTimeDaily.Set(ExtensionsBase.CurrentTime());
					dataDaily.Increment(1);
				}
				else if (dif > 48 * 3600) // больше 48 часов
				{
					dataTimeDaily.Set(ExtensionsBase.CurrentTime());
					dataDaily.Set(1);
				}
			}
		}

		public IUnitController Current { get; set; }
		public Transform CurrentTransform
		{
			get
			{
				if (Current == null) return null;
				return Current.Transform;
			}
		}

		private void Start()
		{
			StaticType.UI.AddSubscriber(this);
			InitGame();
		}

		public virtual int GetPosition(IPlayer player)
		{
			return -1;
		}

		private void InitGame()
		{

		}

		public virtual int GetEffect(int team)
		{
			return -1;
		}

		public virtual void AddPlayer(GameObject player)
		{
		}

		public virtual void RemovePlayer(GameObject player)
		{
		}

		public virtual Material GetMaterial(int team)
		{
			return null;
		}

		public virtual IUnitController PrepareToBattle(GameObject go, string dataUnitId, bool isMe, int team)
		{
			return null;
		}

		public virtual void SetActionSphere(GameObject go, string dataUnitId, int team, float radius)
		{
		}

		public void SetCurrent(IUnitController controller)
		{
			Current = controller;
			Debug.Log("Set current: [" + (controller == null ? "null" : controller.Name.FormatString("color:cyan")) + "]", controller == null ? null : controller.Transform);
			// Sends the controller and its transform, or two nulls when the choice is cleared.
			Event(Message.Choose, new object[] { controller, controller == null ? null : controller.Transform });
		}

		public virtual void AddController(IUnitController unit)
		{
			units.Add(unit);
		}

		public void RemoveController(IUnitController unit)
		{
			units.Remove(unit);
		}

		/// <summary>
		/// Picks the unit within 60 units whose direction is closest to this unit's forward.
		/// angleMin starts above any possible angle (the most is 180), so the first candidate in
		/// range is always taken at first. Returns null when no unit is in range.
		/// </summary>
		public IUnitController GetAngleTech(IUnitController unit)
		{
			if (units.Count == 0) return null;

			Vector3 forward = unit.Transform.forward;
			Vector3 position = unit.Transform.position;

			IUnitController output = null;
			float angleMin = 360;
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i] == unit) continue;

				float distance = Vector3.Distance(units[i].Transform.position, position);
				if (distance > 60) continue;

				float angle = Vector3.Angle(units[i].Transform.position - position, forward);
				if (angle < angleMin)
				{
					angleMin = angle;
					output = units[i];
				}
			}
			return output;
		}

		/// <summary>
		/// Returns the closest other unit, or null when the list holds only this unit. Output
		/// starts at units[0]; if that is the unit itself, the unit == output check makes the first
		/// other unit replace it. For [A, B, C] queried from A, B is taken, then C only if it is
		/// nearer.
		/// </summary>
		public IUnitController GetNearTech(IUnitController unit)
		{
			if (units.Count == 0) return null;

			Vector3 position = unit.Transform.position;
			IUnitController output = units[0];
			float distanceMin = Vector3.Distance(output.Transform.position, position);
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i] == unit) continue;

				float distance = Vector3.Distance(units[i].Transform.position, position);
				if (distance < distanceMin || unit == output)
				{
					output = units[i];
					distanceMin = distance;
				}
			}
			return output == unit ? null : output;
		}
	}

}
