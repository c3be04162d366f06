/*
 * Congratulation window that is shown with an icon path and a description, which it loads and
 * translates on show. It closes itself after a timeout and remembers the page it was opened from,
 * keeping that page only if it is listed in canReturnToPages. The exit button tweens and plays a
 * sound, and then either closes the window or returns to that page.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
	public class WindowNewDepartmentCongratulateMergeGame : Window
	{
		[SerializeField] private Button btnExit = null;
		[Space]
		[SerializeField] private TextMeshProUGUI txtUpgradeDescription = null;
		[SerializeField] private Image imgUpgradeIcon = null;
		[SerializeField] private Page[] canReturnToPages = null;

		[SerializeField] private int timeToHide = 3;
		[SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundOnExitClick = 12;

		private string iconPath = string.Empty;
		private string descriptionText = string.Empty;
		private Page fromPage = Page.Main;

		protected override void Awake()
		{
			base.Awake();

			if (btnExit != null)
			{
				btnExit.onClick.AddListener(OnTweenReaction);
			}
		}

		protected override void AfterShow(params object[] parameters)
		{
			base.AfterShow(parameters);

			iconPath = parameters.Get<string>(0);
			descriptionText = parameters.Get<string>(1);
			fromPage = parameters.Get<Page>(1);

			var isOtherFrom = false;
			foreach (var canBackPage in canReturnToPages)
			{
				if (fromPage == canBackPage)
				{
					isOtherFrom = true;
					break;
				}
			}
			// Any page that is not listed falls back to Main, so exit then just closes the window.
			if (!isOtherFrom)
			{
				fromPage = Page.Main;
			}

			UpdateInfo();

			var timerTimeout = parameters.Get<int>(0);
			// A positive timeout parameter wins; otherwise the serialized timeToHide is used, e.g.
			// 0 gives Close(3) with the default value.
			Close(timerTimeout > 0 ? timerTimeout : timeToHide);
		}

		private void OnTweenReaction()
		{
			if (btnExit != null)
			{
				btnExit.gameObject.transform.TweenScale(OnExitReaction);
			}
			// The sound plays at click time, not after the tween finishes.
			ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnExitClick);
		}

		private void OnExitReaction()
		{
			switch(fromPage)
			{
				case Page.Main:
					Close(-1);
					break;
				default:
					ExtensionsBase.Instance(StaticType.UI).Reaction(Message.SetPage, fromPage);
					break;
			}
		}

		private void UpdateInfo()
		{
			if (txtUpgradeDescription != null)
			{
				txtUpgradeDescription.text = descriptionText.Translate();
			}
			if (imgUpgradeIcon != null)
			{
				var spriteIcon = ResourcesLoader.Load<Sprite>(iconPath);
				if (spriteIcon != null)
				{
					imgUpgradeIcon.sprite = spriteIcon;
				}
			}
		}
	}
}
