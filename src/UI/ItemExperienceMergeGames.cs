/*
 * Displays the player's rank as a level or experience counter, an icon, a progress bar and the
 * user name, and plays a flying effect toward the bar when units merge. Start runs only in play
 * mode: it subscribes the item to UI and rank-system messages, takes the current rank and binds
 * the user-name string data. Reaction swaps in a new rank on RankUp and redraws. On MergeUnit it
 * launches a pooled effect that travels to the slider and refreshes the bar when it arrives.
 * OnDestroy removes both subscriptions.
 */
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// UI компонент представления опыта игрока
    /// </summary>
    public class ItemExperienceMergeGames : UIBase, ISubscriber, IUIItem
    {
        #region Constant

        /// <summary>
        /// Id under which the displayed user name is looked up in the strings reference data.
        /// </summary>
        [SerializeField]
        private string dataUserNameStringId = "strings.login";

        /// <summary>
        /// Effect id used both to play the merge effect and to return it to the pool, so both calls
        /// stay paired.
        /// </summary>
        [CyreLor.ATTRIBUTES.EffectSelector]
        [SerializeField]
        int expEffectId = 10;

        #endregion Constant

        #region public Members

        /// <inheritdoc cref="ISubscriber.Description"/>
        public string Description { get => "[ItemExpierence]"; set { } }

        /// <inheritdoc cref="IUIItem.ID"/>
        public int ID { get; set; }

        /// <inheritdoc cref="IUIItem.ItemType"/>
        public UIItemType ItemType => UIItemType.ItemExperience;

        /// <summary>
        /// Обновление данных UI с провеоркой на возможность обновления
        /// </summary>
        public void UpdateInfo()
        {
            // Nothing is drawn until a rank is known, either from Start or from a RankUp message.
            if (rank == null)
            {
                return;
            }
            // With an experience text assigned, the counter is shown, for example "40 / 100";
            // otherwise only the level number, such as "3".
            if (expText == null)
            {
                if (userLevelText != null)
                {
                    userLevelText.text = rank.Level.ToString();
                }
            }
            else
            {
                expText.text = rank.Expa.current + " / " + rank.Expa.Max;
            }

            if (icon != null)
            {
                Sprite spriteTemp = ResourcesLoader.Load<Sprite>(rank.Icon);
                if (spriteTemp != null)
                {
                    icon.sprite = spriteTemp;
                }
            }
            OnUpdateRank();
            UpdateUserName();
        }


        private void OnUpdateRank()
        {
            if (slider)
            {
                // The same Percent drives both the slider and the fill image, so both show the
                // same progress.
                slider.value = rank.Expa.Percent;
            }
            if (fillExpImage)
            {
                fillExpImage.fillAmount = rank.Expa.Percent;
            }
        }
        #endregion public Members

        #region private Members
        [SerializeField]
        Image icon = default;

        [SerializeField]
        TextMeshProUGUI userLevelText = default;

        [SerializeField]
        Slider slider = default;

        [SerializeField]
        TextMeshProUGUI userName = default;

        [SerializeField]
        TextMeshProUGUI expText = default;

        [SerializeField]
        Image fillExpImage = default;



        /// <summary>
        /// Current rank; on RankUp it is replaced only when the message carries a non-null rank.
        /// </summary>
        IRank rank = default;

        /// <summary>
        /// String data holding the user name, resolved lazily in Start.
        /// </summary>
        DataString dataString = default;


        string iconPath = "UI/Textures/Units/ship001.png";

        int id = -1;

        private void Start()
        {
            // Skips all setup when not in play mode.
            if (!Application.isPlaying)
            {
                return;
            }
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.RankSystem, this);
            // Takes the rank that is already current at startup, so the item shows data before any
            // RankUp arrives.
            rank = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current;

            if (dataString == null)
            {
                dataString = ReferenceType.Strings.GetData<DataString>(dataUserNameStringId);
            }
            if (dataString != null)
            {
                // Keeps the name text in sync with later changes to the string data.
                dataString.OnChangedItem += UpdateUserName;
            }

            UpdateInfo();
        }

        private void UpdateUserName()
        {
            if (dataString != null && userName != null)
            {
                userName.text = dataString.Value;
            }
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.RankSystem, this);
            if (rank != null)
            {
                rank.OnUpdate -= OnUpdateRank;
            }
        }

        private void PlayEffect(Transform target)
        {
            // Plays the effect at the merged unit's position and tweens it to the slider; the
            // callback captures this effect instance.
            Transform effect = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(expEffectId, target.position);
            effect.TweenPosition(() => OnEndEffect(effect), slider.transform.position);
        }
        private void OnEndEffect(Transform effect)
        {
            Debug.Log("OnEndEffect: " + effect.name);
            // Returns the effect's ParticleSystem to the pool under the same id, then redraws the
            // bar so progress changes after the effect arrives.
            ExtensionsBase.Instance<IEffects>(StaticType.Effects).PutIntoPool(expEffectId, effect.GetComponent<ParticleSystem>());
            OnUpdateRank();
        }
        #endregion private Members

        #region ISubscriber Members
        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.RankUp:
                    IRank rankTemp = parameters.Get<IRank>(0);
                    if (rankTemp != null)
                    {
                        rank = rankTemp;
                    }
                    // Redraws even when no rank came with the message, using the rank already
                    // held.
                    UpdateInfo();
                    break;
                case Message.MergeUnit:
                    PlayEffect(parameters.Get<Transform>(0));
                    break;
            }
        }
        #endregion ISubscriber Members

        #region IUIItem Members
        public void Move(int index)
        {

        }
        public void Initialize(params object[] parameters)
        {
            // The first string parameter names the object, falling back to ItemExperience, and the
            // first int sets its sibling order.
            base.name = parameters.Get<string>(0) ?? "ItemExperience";
            transform.SetSiblingIndex(parameters.Get<int>(0));
        }
        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        #endregion IUIItem Members
    }
}
