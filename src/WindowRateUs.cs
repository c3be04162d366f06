/*
 * Asks for a star rating. Showing the window clears every star, and the OK button's scale tween is
 * handed OkButtonClick, which counts the enabled star images as the rating.
 */
using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
	public class WindowRateUs : Window
	{
		[SerializeField]
		private Image[] rateStars;
		[Space]
		[SerializeField]
		private Button okButton;
		[SerializeField]
		[SoundMixerSelector(SoundMixer.UI)]
		private int soundOnButtonClick = 12;

		[SerializeField]
		private string rateUsId = "bools.rateUs";
		[SerializeField]
		private string playGoogleUrl = "https://play.google.com/store/apps/details?id=com.example.game";
		[SerializeField]
		private string iTunesUrl = "https://itunes.apple.com/us/app/example-game";

		protected override void Awake()
		{
			base.Awake();
			okButton.onClick.AddListener(TweenOkButton);
		}

		protected override void AfterShow(object[] parameters)
		{
			base.AfterShow(parameters);
			foreach (var star in rateStars)
			{
				star.enabled = false;
			}
		}

		private void TweenOkButton()
		{
			okButton.transform.TweenScale(OkButtonClick, TweenMode.PingPong, 1);
		}

		private void OkButtonClick()
		{
			int count = 0;
			foreach (var star in rateStars)
			{
				if (star.enabled)
				{
					count++;
				}
			}

			// With no star enabled, nothing happens and the window stays open.
			if (count > 0)
			{
				// Only a full five-star rating opens a store page, chosen by platform: Android
				// gets its store address, and any other platform gets the other one.
				if (count == 5)
				{
					if (Application.platform == RuntimePlatform.Android)
					{
						Application.OpenURL(playGoogleUrl);
					}
					else
					{
						Application.OpenURL(iTunesUrl);
					}
				}

				Event(Message.Rate, new object[] { count });
				StaticType.Sounds.Instance<ISounds>().Play(soundOnButtonClick, new object[0]);
				Close(-1f);
				// The rate-us flag is set only after a rating is sent. For example, three stars
				// sends Rate 3 and a rate value of 3 to analytics.
				DataBool data = ReferenceType.Bools.GetData<DataBool>(rateUsId);
				data.Set(true);
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters["rate"] = count;
				StaticType.Analitycs.Instance<IAnalitycs>().SendEvent("rateUs", parameters);
			}
		}
	}
}
