/*
 * Shows the battle result and team scoreboard in response to Result messages, and keeps the battle
 * clock text updated from BattleTime messages. A Result with true shows the window in a way picked
 * by its context, and one with false hides it. The last shown context decides whether a later hide
 * request is ignored. Showing rebuilds one row per player under the root of that player's team and
 * unlocks the cursor, and hiding locks it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class WindowResult : Window
	{
		[Header("Local Section")]
		[SerializeField]
		private Instantiator instantiator;
		[SerializeField]
		private GameObject playerResultTable;
		[SerializeField]
		private GameObject teamResultTable;
		[SerializeField]
		private Text timer;
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Text battleTimer;
		[SerializeField]
		private Button respawnButton;
		[SerializeField]
		private Slider timeRemain;
		[SerializeField]
		private ItemResult[] stats;
		/// <summary>
		/// Filled once from the stats array, keyed by each item's parameter; a second item with the
		/// same parameter makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<StatisticParameter, ItemResult> map;

		[Header("Common Section")]
		[SerializeField]
		private Transform[] teamRoots;
		[SerializeField]
		private Text[] teamScores;

		private Dictionary<int, IUIItem> players;
		private List<IUIItem> instantiated;
		private ResultContext context = ResultContext.CalculatedResult;
		private Coroutine timerRoutine;

		public string Description
		{
			get
			{
				return "[Window Result] " + base.name;
			}
			set
			{
				base.name = value;
			}
		}

		public override void Reaction(Message message, object[] parameters)
		{
			// Unlike the other windows, base.Reaction is not called, so no message reaches base
			// handling through this override.
			switch (message)
			{
				case Message.Result:
					if (parameters.Get<bool>(0))
					{
						Debug.LogWarning(name + ": Reaction on " + message + " with parameters " + parameters.ToStringDebug(), this);
						context = parameters.Get<ResultContext>(0);
						switch (context)
						{
							case ResultContext.CalculatedResult:
								respawnButton.gameObject.SetActive(false);
								Show(parameters.Get<BattleResult>(0));
								break;

							// Only a death result shows the respawn button; the other contexts
							// hide it.
							case ResultContext.PlayerDead:
								respawnButton.gameObject.SetActive(true);
								Show(parameters.Get<BattleResult>(0));
								break;

							case ResultContext.TabPressed:
								respawnButton.gameObject.SetActive(false);
								SetDefaultResultTable();
								InitPlayers(StaticType.GameRules.Instance<IGameRules>().Teams);
								Show(true, new object[0]);
								break;
						}
					}
					else
					{
						// A tab-release hide is ignored while a death or final result is shown:
						// for example, context PlayerDead with incoming TabPressed returns here.
						// Once the Tab scoreboard itself is shown, any false closes it.
						if (context != ResultContext.TabPressed && parameters.Get<ResultContext>(0) == ResultContext.TabPressed)
						{
							return;
						}

						Hide();
					}
					break;

				case Message.BattleTime:
					battleTimer.text = parameters.Get<string>(0);
					break;
			}
		}

		private void SetDefaultResultTable()
		{
			playerResultTable.SetActive(false);
			teamResultTable.SetActive(true);
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		private void Hide()
		{
			Show(false, new object[0]);
			Event(Message.LockCursor, new object[] { true });
		}

		private void InitStats(BattleResult result, List<StatisticItem> stats)
		{
			if (map == null)
			{
				map = new Dictionary<StatisticParameter, ItemResult>();
				for (int i = 0; i < this.stats.Length; i++)
				{
					map.Add(this.stats[i].Parameter, this.stats[i]);
				}
			}

			for (int i = 0; i < this.stats.Length; i++)
			{
				this.stats[i].Set("-");
			}

			// The title key is i followed by the result's name, translated.
			titleText.text = ("i" + result).Translate();

			if (map.ContainsKey(StatisticParameter.Weapon))
			{
				// The player's stored weapon number is cast to WeaponName and upper-cased for the
				// weapon entry.
				map[StatisticParameter.Weapon].Set(((WeaponName)StaticType.PlayerData.Instance<IPlayerData>().Weapon).ToString().ToUpper());
			}

			if (stats != null)
			{
				for (int i = 0; i < stats.Count; i++)
				{
					ItemResult value = null;
					// Statistics whose parameter has no inspector item are skipped, and unmatched
					// items keep the dash set above.
					if (!map.TryGetValue(stats[i].Parameter, out value))
					{
						continue;
					}

					value.Set(stats[i].Value.Round(2) + stats[i].Postfix);
				}
			}
		}

		private void InitPlayers(Dictionary<int, TeamNet> teams)
		{
			Debug.Log("Teams: " + teams.Count + "; Roots: " + teamRoots.Length);

			if (instantiated == null)
			{
				instantiated = new List<IUIItem>();
			}
			else
			{
				for (int i = 0; i < instantiated.Count; i++)
				{
					instantiated[i].DestroySelf();
				}

				instantiated.Clear();
			}

			foreach (var team in teams)
			{
				TeamNet teamData = team.Value;
				if (teamData.Players.Count == 0)
				{
					continue;
				}

				for (int i = 0; i < teamData.Players.Count; i++)
				{
					// The team key indexes both teamRoots and teamScores, so every team key must
					// be below both array lengths. A team with no players keeps its old score
					// text.
					instantiated.Add(UIItemType.ItemTeamPlayer.Create(teamRoots[team.Key],
						new object[] { i, teamData.Players[i] }));
				}

				teamScores[team.Key].text = teamData.Score.ToString();
			}
		}

		private void Show(BattleResult result)
		{
			InitPlayers(StaticType.GameRules.Instance<IGameRules>().Teams);
			SetDefaultResultTable();
			Show(true, new object[0]);
			Event(Message.LockCursor, new object[] { false });
			timerRoutine = StartCoroutine(Timer());
		}

		protected override void OnDestroy()
		{
			Debug.Log(name + " OnDestroy", this);
			base.OnDestroy();
			if (timerRoutine != null)
			{
				StopCoroutine(timerRoutine);
			}
		}

		private IEnumerator Timer()
		{
			while (true)
			{
				yield return null;
			}
		}
	}
}
