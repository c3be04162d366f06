/*
 * Shows an unlock prompt when an updated research entity is still locked, filling the label with
 * the translated currency name and its point cost. Other entities leave the window as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class WindowLock : Window
	{
		[SerializeField]
		private Text label;

		public override void Reaction(Message message, object[] parameters)
		{
			base.Reaction(message, parameters);
			if (message != Message.EntityUpdated)
			{
				return;
			}
			IResearchEntity entity = parameters.Get<IResearchEntity>(0);
			if (entity.State != ItemShopState.Locked)
			{
				return;
			}
			this.Show(true, new object[0]);
			this.label.text = string.Format("iUnlock".Translate(), ("i" + ValutaName.Point).Translate(), entity.Cost.GetCost(ValutaName.Point));
		}
	}
}
