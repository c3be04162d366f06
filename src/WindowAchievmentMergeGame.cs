/*
 * Three-tab window (quests, boosts, member) that switches which content container and which active
 * or passive tab image is visible. Awake connects each tab button to a handler, and every show
 * resets the view to the member tab through SetActiveTab. SetActiveTab is the single place that
 * sets all three tab states together. Each SetTab...State method turns its active and passive
 * images in opposite directions and shows or hides its container with the active image, so exactly
 * one of the two images for each tab is visible.
 */
namespace CyreLor
{
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class WindowAchievmentMergeGame: Window
	{
		#region Subclasses

		/// <summary>
		/// These values only drive SetActiveTab, and their order has no meaning in the code here.
		/// </summary>
		private enum TabType
        {
            Quests, Boosts, Member
        }
        #endregion

        #region Variables

        [SerializeField] private Button btnQuests = null;
        [SerializeField] private Image imgTabQuestsActive = null;
        [SerializeField] private Image imgTabQuestsPassive = null;

        [SerializeField] private Button btnBoosts = null;
        [SerializeField] private Image imgTabBoostsActive = null;
        [SerializeField] private Image imgTabBoostsPassive = null;

        [SerializeField] private Button btnMember = null;
        [SerializeField] private Image imgTabMemberActive = null;
        [SerializeField] private Image imgTabMemberPassive = null;

        [SerializeField, Space] private RectTransform ctrQuestsElements = null;
        [SerializeField] private RectTransform ctrDailyQuestsPlacer = null;
        [SerializeField] private RectTransform ctrAchievmentsPlacer = null;

        [SerializeField, Space] private RectTransform ctrBoostsElements = null;
        [SerializeField] private RectTransform ctrBoostItemsPlacer = null;

        [SerializeField, Space] private RectTransform ctrMemberElements = null;
        [SerializeField] private RectTransform ctrLeftGiftPlacer = null;
        [SerializeField] private RectTransform ctrMiddleGiftPlacer = null;
        [SerializeField] private RectTransform ctrRightGiftPlacer = null;
        [SerializeField] private Button btnGetFree = null;

		#endregion


		#region Init

		/// <summary>
		/// Listeners are added once here rather than on each show, so repeated show and hide cycles
		/// do not stack duplicate click handlers.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			btnBoosts.onClick.AddListener(OnBoostsTabClick);
            btnQuests.onClick.AddListener(OnQuestsTabClick);
            btnMember.onClick.AddListener(OnMemberTabClick);
		}

		#endregion

		#region Base Class Realization

		protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            // Opening always lands on the member tab, whatever tab was active when the window last
            // closed.
            SetActiveTab(TabType.Member);
        }

        #endregion
        #region Event Handlers
		    private void OnBoostsTabClick()
            {
                SetActiveTab(TabType.Boosts);
            }

            private void OnQuestsTabClick()
            {
                SetActiveTab(TabType.Quests);
            }

            private void OnMemberTabClick()
            {
                SetActiveTab(TabType.Member);
            }

            /// <summary>
            /// Each case sets all three tabs, so the previous tab is turned off without tracking
            /// which one it was. A new TabType value needs its own case here, or clicking it
            /// changes nothing.
            /// </summary>
            private void SetActiveTab(TabType type)
            {
                switch (type)
                {
                    case TabType.Boosts:
                          SetTabBoostsState(true);
                          SetTabMemberState(false);
                          SetTabQuestsState(false);
                        break;
                    case TabType.Member:
                          SetTabBoostsState(false);
                          SetTabMemberState(true);
                          SetTabQuestsState(false);
                        break;
                    case TabType.Quests:
                          SetTabBoostsState(false);
                          SetTabMemberState(false);
                          SetTabQuestsState(true);
                    break;
                }
            }

            /// <summary>
            /// The active image and the container follow state, and the passive image takes the
            /// opposite. For example, false hides the boost content and the active boost image and
            /// shows the passive boost image.
            /// </summary>
            private void SetTabBoostsState(bool state)
            {
                imgTabBoostsActive.gameObject.SetActive(state);
                imgTabBoostsPassive.gameObject.SetActive(!state);
                ctrBoostsElements.gameObject.SetActive(state);
            }

            private void SetTabQuestsState(bool state)
            {
                imgTabQuestsActive.gameObject.SetActive(state);
                imgTabQuestsPassive.gameObject.SetActive(!state);
                ctrQuestsElements.gameObject.SetActive(state);
            }

            private void SetTabMemberState(bool state)
            {
                imgTabMemberActive.gameObject.SetActive(state);
                imgTabMemberPassive.gameObject.SetActive(!state);
                ctrMemberElements.gameObject.SetActive(state);
            }
        #endregion
	}
}
