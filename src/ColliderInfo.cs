/*
 * Gathers references to the components of one unit or gift object and registers itself with the
 * shared collider container, so a hit Collider can be mapped back to them. Init runs from Start.
 * The registered Collider is the gift's own collider, replaced by the child Attacker's collider
 * when one exists, and nothing is registered when neither is found. OnDestroy destroys the lazily
 * made model and unregisters.
 */
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class ColliderInfo : MonoBehaviour
	{
		[SerializeField] private bool isGift;
		private UnitGift gift;

		public GameObject Model
		{
			get
			{
				// Created on first read from a Resources prefab at this object's position, without
				// being parented to it.
				if (model == null)
				{
					model = Instantiate(Resources.Load<GameObject>("Prefabs/Units/unit_model"));
					model.transform.position = transform.position;
				}

				return model;
			}
		}
		public UnitGift Gift => gift;
		public bool IsGift => isGift;
		public Collider[] Colliders => colliders;

		private Collider collider;
		private AI ai;
		private SettingsContainer settingsContainer;
		private PController pController;
		private PlayerCrowd player;
		private CustomizerCrowd customizer;
		private Attacker attacker;

		private Collider[] colliders;

		private GameObject model;

		private void Start()
		{
			Init();
		}

		private void OnDestroy()
		{
			Destroy(model);

			// Unregisters only when the container still exists and a Collider was found, matching
			// the Register condition in Init.
			if (StaticType.CollidersContainer.Exists() && Collider != null)
			{
				StaticType.CollidersContainer.Instance<IColliderInfoContainer>().UnRegister(this);
			};
		}

		public void Init()
		{
			if (isGift)
			{
				gift = GetComponent<UnitGift>();
				Collider = GetComponent<Collider>();
			}

			// Keeps a Player that was assigned before Init ran.
			if (Player == null)
			{
				Player = GetComponent<PlayerCrowd>();
			}

			Attacker = GetComponentInChildren<Attacker>();

			if (Attacker != null)
			{
				// The attacker's collider takes precedence over a gift collider found above.
				Collider = Attacker.GetComponent<Collider>();
			}

			SettingsContainer = GetComponent<SettingsContainer>();
			PController = GetComponent<PController>();
			// Null whenever there is no PController.
			AI = PController == null ? null : (AI)PController.AI;

			if (Collider != null)
			{
				StaticType.CollidersContainer.Instance<IColliderInfoContainer>().Register(this);
			};
		}

		public Attacker Attacker { get; set; }
		public CustomizerCrowd Customizer
		{
			get
			{
				// Reading Customizer forces the model to be created.
				if (customizer == null)
				{
					customizer = Model.GetComponent<CustomizerCrowd>();
				}

				return customizer;
			}
		}
		public Collider Collider { get; set; }
		public AI AI { get; set; }
		public SettingsContainer SettingsContainer { get; set; }
		public PController PController { get; set; }
		public PlayerCrowd Player { get; set; }
	}
}
