using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// The window account info class.
    /// </summary>
    public class WindowAccountInfo : Window
    {
        #region Editor

        /// <summary>
        /// The data login identifier.
        /// </summary>
        [SerializeField]
        private string dataLoginId = "strings.login";

        /// <summary>
        /// The login.
        /// </summary>
        [SerializeField]
        private Text login;

        /// <summary>
        /// The level.
        /// </summary>
        [SerializeField]
        private Text level;

        /// <summary>
        /// The credits.
        /// </summary>
        [SerializeField]
        private Text credits;

        /// <summary>
        /// The expa.
        /// </summary>
        [SerializeField]
        private Image expa;

        /// <summary>
        /// The rank.
        /// </summary>
        [SerializeField]
        private Image rank;


        #endregion

        #region Components

        /// <summary>
        /// The data login.
        /// </summary>
        DataString dataLogin;

        /// <summary>
        /// The data credits.
        /// </summary>
        DataResource dataCredits;
        #endregion

        #region System

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[WindowAccountInfo] " + name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        #region Mono
        /// <summary>
        /// Subscribes to credit changes and fills the texts right away, so the labels are current
        /// before the first change.
        /// </summary>
        void Awake()
        {
            dataLogin = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataLoginId);
            dataCredits = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.credits");
            if (dataCredits != null)
            {
                dataCredits.OnChangedItem += UpdateInfo;
                UpdateInfo();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (dataCredits != null)
            {
                // Unsubscribes so the data object keeps no reference to the destroyed window.
                dataCredits.OnChangedItem -= UpdateInfo; ;
            }
        }

        #endregion

        #region Info

        /// <summary>
        /// Updates the info.
        /// </summary>
        private void UpdateInfo()
        {
            // A missing login string shows UNKNOWN.
            login.text = dataLogin == null ? "UNKNOWN" : dataLogin.Value;
            LevelInit();
            // Assumes dataCredits is not null, which holds because this is only reached through
            // the subscription set in Awake.
            credits.text = dataCredits.Value.ToFormatNumberSimple();
        }

        /// <summary>
        /// Get formatted money value.
        /// </summary>
        /// <returns></returns>
        private string GetMoneyFormat(string money, string separator = " ")
        {
            string s = string.Empty;
            for (int i = money.Length; i > 0; i--)
            {
                s = money[i - 1] + s;
                if ((money.Length - i + 1) % 3 == 0)
                {
                    s = separator + s;
                }
            }
            return s;
        }

        private void LevelInit()
        {
            IRank current = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current;
            // The bar fill comes straight from the current rank's experience percent.
            expa.fillAmount = current.Expa.Percent;
            level.text = current.Name;
            rank.sprite = current.IconSprite;
        }

        #endregion
    }
}
