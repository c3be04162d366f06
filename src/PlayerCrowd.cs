/*
 * CustomizerCrowd reskins a unit's SkinnedMeshRenderer from a DataUnitCrowd, and PlayerCrowd
 * tracks one crowd: a leader plus a list of AI followers. Add and Remove change the followers,
 * update the zoom message and fire OnChange. SetDead turns the current followers neutral through
 * SetNeutral, which reskins each one through ColliderInfo.Customizer and detaches its Attacker.
 * Start registers the crowd with the game manager and OnDestroy removes it. Final reports the run
 * and reads Reward, which depends on Position and IsDead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyreLor.BOTS;

namespace CyreLor
{
	public class CustomizerCrowd : MonoBehaviour
	{
		[SerializeField] private SkinnedMeshRenderer renderer;

		private Transform[] bones;
		private Material material;
		private DataUnitCrowd dataUnit;
		private Color color;

		/// <summary>
		/// Caches transform lookups by bone name, shared by every skin applied to this unit.
		/// </summary>
		private Dictionary<string, Transform> bonesByName = new Dictionary<string, Transform>();
		/// <summary>
		/// Caches the remapped bone array per skin ReferenceId, so reapplying the same skin skips
		/// the name search.
		/// </summary>
		private Dictionary<string, Transform[]> bonesBySkinId = new Dictionary<string, Transform[]>();

		public Material Material => material;


		public void SetData(DataUnitCrowd dataUnit, Material material)
		{
			this.dataUnit = dataUnit;
			this.material = material;

			Apply();
		}

		/// <summary>
		/// Assigns the material and, when the renderer has several slots, writes it into every
		/// slot.
		/// </summary>
		public void SetMaterial(Material material)
        {
			renderer.material = material;

            if (renderer.sharedMaterials.Length > 1)
            {
				Material[] materials = new Material[renderer.sharedMaterials.Length];
                for (int i = 0; i < renderer.sharedMaterials.Length; i++)
                {
					materials[i] = material;
                }

				renderer.materials = materials;
            }
        }

		private void Apply()
		{
			// With three material slots, the same material goes into all three; a single slot gets
			// it directly.
			if (renderer.sharedMaterials.Length > 1)
			{
				Material[] materials = new Material[renderer.sharedMaterials.Length];
				for (int i = 0; i < renderer.sharedMaterials.Length; i++)
				{
					materials[i] = material;
				}

				renderer.materials = materials;
			}
			else
			{
				renderer.material = material;
			}

			// A skinned reference supplies both mesh and bones. Otherwise only the plain Mesh is
			// swapped in, and the bones stay as they are.
			if (dataUnit.Reference.Skin != null)
			{
				renderer.sharedMesh = dataUnit.Reference.Skin.sharedMesh;
				Transform[] bones;

				if (bonesBySkinId.TryGetValue(dataUnit.ReferenceId, out bones))
				{

				}
                else
                {
					// Each bone of the reference skin is matched by name to a transform under this
					// unit, in the same order. For example, a skin with bones Hips and Spine gets
					// this unit's Hips and Spine at indices 0 and 1.
					bones = new Transform[dataUnit.Reference.Skin.bones.Length];

					for (int i = 0; i < dataUnit.Reference.Skin.bones.Length; i++)
					{
						Transform bone = null;
						string n1 = dataUnit.Reference.Skin.bones[i].name;
						string n2 = i < renderer.bones.Length ? renderer.bones[i].name : null;


						if (!bonesByName.TryGetValue(n1, out bone))
						{
							bone = transform.FindRecursively(n1);
							bonesByName[n1] = bone;
						}

						bones[i] = bone;
					}

					bonesBySkinId[dataUnit.ReferenceId] = bones;
				}

				renderer.bones = bones;
			}
			else
			{
				renderer.sharedMesh = dataUnit.Reference.Mesh;
			}
		}
	}

	public class PlayerCrowd : MonoBehaviourBase, IPlayer
	{
		public Transform Root { get; set; }
		public System.Action OnChange { get; set; }
		public System.Action OnChangeCollection { get; set; }
		public Color Color => color;
		/// <summary>
		/// The leader counts as one, so nine followers give a Count of 10.
		/// </summary>
		public int Count => controllers.Count + 1;
		public bool IsDead { get; set; }
		public AI AI
		{
			get
			{
				if (ai == null)
				{
					ai = GetComponent<AI>();
				}

				return ai;
			}
		}
		public IUnitController Controller
		{ get
			{
				if (controller == null)
				{
					controller = GetComponent<IUnitController>();
				}

				return controller;
			} }
		public int Team => Controller.Team;
		public string Nick
		{
			set
			{
				nick = value;
			}
			get
			{
				return nick;
			}
		}



		private IUnitController controller;
		private DataUnitCrowd neutral;
		private Clamper speed;
		private Recruiter recruiter;
		private Color color;
		private ColliderInfo colliderInfo;
		private IGameManager gameManager;
		private DataLong dataMaxCount;
		private DataLong dataPeoplesBonus;
		private DataLong dataKillsSessionCount;
		private IRank rank;
		private AI ai;

		private List<AI> controllers = new List<AI>();
		private Clamper zoomConstraints = new Clamper(1, 1, 200);
		private string nick = string.Empty;

		public Clamper Speed
		{
			get
			{
				if (speed == null)
				{
					speed = Controller.SettingsContainer.GetSetting(SettingName.Speed);
				}

				return speed;
			}
		}
		public Recruiter Recruiter
		{
			get
			{
				if (recruiter == null)
				{
					recruiter = GetComponentInChildren<Recruiter>();
				}

				return recruiter;
			}
		}
		public IRank Rank
        {
            get
            {
				// Cached after the first read. The local player gets the current rank, and others
				// get a rank for a random 0.75 to 1.75 times the experience resource value.
				if(rank == null)
                {
					if (Controller.IsMine)
					{
						rank = StaticType.RankSystem.Instance<IRankSystem>().Current;
					}
					else
					{
						DataResource dataResourceExperience = ReferenceType.Resources.GetData<DataResource>("resources.experience");
						rank = StaticType.RankSystem.Instance<IRankSystem>().GetRank(Random.Range(0.75f, 1.75f) * dataResourceExperience.Value);
					}
				}

				return rank;
            }
        }

		private int position = -1;
		public int Position
		{
			get
            {
				// Zero or negative means no place was set. The game manager's index is then
				// shifted by one, so index 0 reads as place 1.
				if (position <= 0)
				{
					return gameManager.GetPosition(this) + 1;
				}

				return position;
			}

			set
            {
				position = value;
            }
		}
		public ReferenceRewardPlace Reward
        {
            get
            {
				ReferenceRewardPlace result = null;

				if (IsDead)
				{
					ReferenceType.Rewards.GetRefs<ReferenceRewardsPlace>().ItemsByPlace.TryGetValue(-1, out result);
				}
				else
				{
					// Places past 4 share the fourth entry, so place 7 reads key 4. The dead read
					// key -1, and a missing key gives null.
					ReferenceType.Rewards.GetRefs<ReferenceRewardsPlace>().ItemsByPlace.TryGetValue(Mathf.Clamp(Position, 1, 4), out result);
				}

				return result;
            }
        }

		public void Final(bool timeout)
		{
			// Only the local player records its best count and sends the finish event.
			if (controller.IsMine)
			{
				if (dataMaxCount.Value < Count)
				{
					dataMaxCount.Set(Count);
				}

				Dictionary<string, object> eventData = new Dictionary<string, object>();
				eventData["finish_reason"] = timeout ? "timeout" : "death";
				eventData["player_result"] = Count;
				// Uses the stored field, not the Position getter, so the value is -1 when no place
				// was assigned.
				eventData["player_place"] = position;
				eventData["kills"] = dataKillsSessionCount.Value;
				eventData["big_start"] = ReferenceType.Longs.GetData<DataLong>("longs.peoples.bonus").Value > 0; 
				eventData["skin_name"] = ReferenceType.Units.GetDatas<DataUnitsCrowd>().Current.ReferenceId; 
				eventData["reward"] = Reward.GetAmount(Payer); 

                this.Analitycs.SendEvent("player_run_finish", eventData);
			}
		}


		/// <summary>
		/// Also fires OnChangeCollection, which Remove does not.
		/// </summary>
		public void Add(AI ai)
		{
			controllers.Add(ai);

			SendZoom();

			if (OnChange != null)
			{
				OnChange();
			}

			if (OnChangeCollection != null)
			{
				OnChangeCollection();
			}
		}
		public void Remove(AI ai)
		{
			controllers.Remove(ai);

			SendZoom();

			if (this.Recruiter != null)
			{
				// The follower's MainTarget is also dropped from the Recruiter.
				this.Recruiter.Remove(ai.MainTarget);
			}

			if (OnChange != null)
			{
				OnChange();
			}
		}
		private void SendZoom()
		{
			zoomConstraints.Set(Count);

			// Sends the zoom percentage only for the local player, and only when Count is a
			// multiple of 10, such as 10, 20 or 30.
			if (controller.IsMine && Count % 10 == 0)
			{
				this.UI.Reaction(Message.Zoom, zoomConstraints.Percent);
			}
		}

		public void SetDead(PlayerCrowd performer)
		{
			// Repeated calls return here, so followers are neutralized and the UI is notified
			// once.
			if (IsDead)
			{
				return;
			}

			IsDead = true;

			name += " (Dead)";

			foreach (AI controller in controllers)
			{
				SetNeutral(controller);
			}

			// Cleared after the loop, which leaves Count at 1.
			controllers.Clear();

			SendZoom();

			if (OnChange != null)
			{
				OnChange();
			}

			// Disabling the Recruiter stops this crowd from claiming more units.
			this.Recruiter.gameObject.SetActive(false);

			StaticType.UI.Reaction(Message.Disconnected, this.Team);

			if (Controller.IsMine)
			{
				StaticType.UI.Reaction(Message.RequestPage, Page.Respawn, this, performer);
			}
		}

        public void SetNeutral(AI controller)
		{
			// The neutral unit data is looked up once and cached.
			if (neutral == null)
			{
				neutral = ReferenceType.Units.GetDatas<DataUnitsCrowd>().Neutral;
			}

			controller.Owner = null;
			controller.ClearActions();
			controller.ColliderInfo.Customizer.SetData(neutral, neutral.Reference.Material);
			// With no Recruiter, the unit's Attacker returns early on every contact.
			controller.ColliderInfo.Attacker.Recruiter = null;
			controller.ColliderInfo.Attacker.gameObject.layer = LayerMask.NameToLayer("Neutral");

			controller.GameObject.layer = LayerMask.NameToLayer("Neutral");
		}

		private void Start()
		{
			colliderInfo = GetComponent<ColliderInfo>();
			// Creates a UI anchor 5.5 units above the model. Reading Model creates the model if
			// needed.
			Root = new GameObject("UI_Point").transform;
			Root.SetParent(colliderInfo.Model.transform, false);
			Root.localPosition = Vector3.up * 5.5f;
			StartCoroutine(Checker());

			color = StaticType.GameManager.Instance<IGameManager>().GetMaterial(this.Team).color;

			if (controller.IsMine)
			{
				dataMaxCount = ReferenceType.Longs.GetData<DataLong>("longs.peoples.max");
				dataPeoplesBonus = ReferenceType.Longs.GetData<DataLong>("longs.peoples.bonus");
				string login = ReferenceType.Strings.GetData<DataString>("strings.login").Value;
				// A login containing "Player" is shown as Player_0.
				nick = login.Contains("Player") ? "Player_0" : login;
			}

			StaticType.UI.Reaction(Message.Connected, this);
			gameManager = StaticType.GameManager.Instance<IGameManager>();
			gameManager.AddPlayer(gameObject);

			dataKillsSessionCount = ReferenceType.Longs.GetData<DataLong>("longs.kills.session");
			// Every PlayerCrowd start resets the session kill counter to zero.
			dataKillsSessionCount.Set(0);
		}

		private IEnumerator Checker()
		{
			while (true)
			{
				yield return new WaitForSeconds(3f);
			}
		}

		private void OnDestroy()
		{
			StaticType.UI.Reaction(Message.Disconnected, this.Team);
			gameManager.RemovePlayer(gameObject);
		}
	}
}
