/*
 * Drives the loading screen: ToBattle fills in the map picture and title and resets progress,
 * LevelLoading updates the bar and percent text, and SendTip shows a tip. While the screen counts
 * as on screen, each tip starts a coroutine that requests the next tip after its reading time, so
 * tips rotate until loading passes 95 percent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	[AddComponentMenu("Bureau/UI/Window/Loading")]
	public class WindowLoading : Window
	{
		[SerializeField]
		private Text title;
		[SerializeField]
		private Text tip;
		[SerializeField]
		private Text percentText;
		[SerializeField]
		private Image percentImage;
		[SerializeField]
		private Image mapImage;
		private bool isOnScreen;

		public string Description
		{
			get
			{
				return "[WindowLoading] " + base.name;
			}
			set
			{
				base.name = value;
			}
		}
		public override void Reaction(Message message, object[] parameters)
		{
			base.Reaction(message, parameters);
			switch (message)
			{
			case Message.ToBattle:
				this.Event(Message.GetTip, new object[]
				{
					true
				});
				this.isOnScreen = true;
				IMapEntity mapEntity = parameters.Get<IMapEntity>(0);
				// Without a map entity the tip is still requested and the flag set, but picture,
				// title and progress are left as they were.
				if (mapEntity == null)
				{
					return;
				}
				if (this.mapImage != null)
				{
					this.mapImage.sprite = mapEntity.PictureSprite;
				}
				string name = mapEntity.Name;
				if (!string.IsNullOrEmpty(name))
				{
					this.title.text = name.Translate().ToUpper();
				}
				else
				{
					this.title.text = "iConnection".Translate();
				}
				if (this.percentImage != null)
				{
					this.percentImage.fillAmount = 0f;
				}
				if (this.percentText != null)
				{
					this.percentText.text = "0%";
				}
				break;
			case Message.LevelLoading:
				float progress = parameters.Get<float>(0);
				if (this.percentImage != null)
				{
					this.percentImage.fillAmount = progress;
				}
				if (this.percentText != null)
				{
					// The rounded fraction is multiplied by 100 for the percent text, while the
					// image takes the raw fraction.
					this.percentText.text = progress.Round(2) * 100f + "%";
				}
				// Clearing the flag here stops any tip that arrives afterwards from starting
				// another rotation coroutine.
				if (progress > 0.95f)
				{
					this.isOnScreen = false;
				}
				break;
			case Message.SendTip:
				ITipEntity aTip = parameters.Get<ITipEntity>(0);
				this.tip.text = aTip.Title.Translate();
				if (this.isOnScreen && base.gameObject.activeSelf)
				{
					Debug.Log("[WindowLoading] Tip start coroutine with " + aTip.Name);
					base.gameObject.SetActive(true);
					base.StartCoroutine(this.TipUpdate(aTip.TimeToReading));
				}
				break;
			}
		}
		private IEnumerator TipUpdate(float readTime)
		{
			yield return new WaitForSeconds(readTime);
			this.Event(Message.GetTip, new object[]
			{
				true
			});
			yield break;
		}
		public override void Show(bool show, object[] parameters)
		{
			base.Show(show, parameters);
		}
		protected override void Initialize()
		{
			base.Initialize();
		}
	}
}
