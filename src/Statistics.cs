/*
 * Collects per-match statistics and passes the results on to its own subscribers. Awake registers
 * this as the Statistics static instance, and Start subscribes it to Master. StatisticUpdate
 * messages set or add to a value per parameter. The Game phase stamps the start time, and
 * WaitingForStart clears everything. On Result, a winner computes accuracy, battle count,
 * victories and elapsed time before the Result event is forwarded with itemsList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class Statistics : MonoBehaviour, IStatistics
	{
		[Header("Debug")]
		[SerializeField] private List<StatisticItem> itemsList;

		private List<ISubscriber> subscribers = new List<ISubscriber>();
		private Dictionary<StatisticParameter, StatisticItem> items;

		public string Description {
			get { 
				return "[Statisctics] " + name;
			}
			set {name = value;}
		}

		public List<ISubscriber> Subscribers { 
			get {
				if (subscribers == null) subscribers = new List<ISubscriber>();
				return subscribers;
			}
		}

		/// <summary>
		/// Ignores a subscriber that is already registered.
		/// </summary>
		public void AddSubscriber (ISubscriber subscriber)
		{
			if (subscribers.Contains(subscriber)) return;
			subscribers.Add(subscriber);
		}

		public void RemoveSubscriber (ISubscriber subscriber)
		{
			subscribers.Remove(subscriber);
		}

		public void Event (Message type, params object[] parameters)
		{
			for (int i = 0; i < subscribers.Count; i++){
				subscribers[i].Reaction(type, parameters);
			}
		}

		public void Reaction (Message type, params object[] parameters)
		{
			switch (type){
				case Message.StatisticUpdate:
					// The bool chooses between adding to an existing value (true) and overwriting
					// it (false).
					AddNewItem((StatisticParameter) parameters.Get<StatisticParameter>(0), parameters.Get<float>(0), parameters.Get<bool>(0));
					break;
				case Message.Result:
					bool isWinner = parameters.Get<bool>(0);
					// Only a winner computes derived values; a loser's list is sent as it stands.
					if (isWinner) CalculateResultParameters(parameters.Get<BattleResult>(0));
					Event(Message.Result, new object[] {isWinner, parameters.Get<BattleResult>(0), itemsList, parameters.Get<ResultContext>(0)});
					break;
				case Message.GamePhase:
					switch ((GamePhase) parameters.Get<int>(0)){
						case GamePhase.Game:
							AddNewItem(StatisticParameter.Time, Time.time, false); 
							break;
						case GamePhase.WaitingForStart:
							Clear ();
							break;
					}
					break;
			}
		}
		
		#region IStatic implementing
		public bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		public StaticType StaticType
		{
			get
			{
				return StaticType.Statistics;
			}
		}

		public void SaveInstance()
		{
			StaticContainer.Set(this.StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(this.StaticType, null);
		}
		#endregion

		private void Awake()
		{
			SaveInstance();
		}

		private void Start()
		{
			ExtensionsBase.AddSubscriber(StaticType.Master, this);
		}

		private void OnDestroy()
		{
			ExtensionsBase.RemoveSubscriber(StaticType.Master, this);
			DeleteInstance();
		}

		/// <summary>
		/// For example, 8 hits over 10 shots store Accuracy 0.8. Battles and Victories are
		/// overwritten with 1, so they count this match only.
		/// </summary>
		private void CalculateResultParameters (BattleResult battleResult)
		{
			StatisticItem outputShoots = null;
			if (items.TryGetValue(StatisticParameter.Shots, out outputShoots)){
				StatisticItem outputHits = null;
				if (items.TryGetValue(StatisticParameter.Hits, out outputHits)){
					AddNewItem(StatisticParameter.Accuracy, outputHits.Value/outputShoots.Value, false);
				}
			}
			AddNewItem(StatisticParameter.Battles, 1, false);
			if (battleResult == BattleResult.Victory) AddNewItem(StatisticParameter.Victories, 1, false);
			// Replaces the Game-phase start stamp with the elapsed time. A start of 12.5 and a
			// current time of 72.5 give 60.
			float outputTime = items.ContainsKey(StatisticParameter.Time)? items[StatisticParameter.Time].Value : 0;
			AddNewItem(StatisticParameter.Time, Time.time - outputTime, false);
		}

		/// <summary>
		/// Empties the same list object that the last Result event sent, so receivers holding it
		/// see it emptied.
		/// </summary>
		private void Clear ()
		{
			if (items != null) {
				items.Clear();
				itemsList.Clear();
			}
		}

		/// <summary>
		/// Truncates the float value to int and returns the default when the parameter is missing.
		/// </summary>
		private int GetItem (StatisticParameter parameter, int defaultValue = 0)
		{
			StatisticItem outputItem = null;
			if (items.TryGetValue (parameter, out outputItem)){
				return (int) outputItem.Value;
			}
			return defaultValue;
		}

		/// <summary>
		/// A new parameter starts at value whatever the addition flag says; the flag only matters
		/// for existing items.
		/// </summary>
		private void AddNewItem (StatisticParameter parameter, float value, bool addition)
		{
			if (items == null) items = new Dictionary <StatisticParameter, StatisticItem>();
			if (itemsList == null) itemsList = new List <StatisticItem>();
			StatisticItem outputItem = null;
			if (!items.TryGetValue(parameter, out outputItem)){
				outputItem = new StatisticItem (parameter, value);
				// Only for debug purpose, you can see this in inspector
				itemsList.Add(outputItem);
				items.Add(parameter, outputItem);
			} else {
				if (addition){
					outputItem.Value += value;
				} else {
					outputItem.Value = value;
				}
			}
		}
	}
}
