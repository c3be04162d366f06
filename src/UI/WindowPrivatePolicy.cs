/*
 * Shows the privacy policy with two buttons. The agree button reports PrivatePolicyAgreed to the
 * UI service, and the link button opens the configured address externally.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class WindowPrivatePolicy : Window
	{
		[SerializeField]
		private Button buttonAgree;
		[SerializeField]
		private Button buttonUrl;
		[SerializeField]
		private string url = "https://docs.google.com/document/d/EXAMPLE_DOCUMENT_ID/edit";

		protected override void Awake()
		{
			base.Awake();
			this.buttonAgree.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnAggree));
			this.buttonUrl.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnURL));
		}
		protected override void AfterShow(object[] parameters)
		{
			base.AfterShow(parameters);
			// Moving to the last sibling draws the window above its sibling UI after each show.
			this.rectTransform.SetAsLastSibling();
		}
		private void OnAggree()
		{
			StaticType.UI.Reaction(Message.PrivatePolicyAgreed, new object[0]);
		}
		private void OnURL()
		{
			Application.OpenURL(this.url);
		}
	}
}
