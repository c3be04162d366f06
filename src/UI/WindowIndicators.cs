/*
 * Spawns indicator items in response to messages: a context item on this window's transform when a
 * highlighter is created, and a damage item under root on each hit.
 */
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowIndicators : Window
	{
		[SerializeField]
		private Transform root;
		[SerializeField]
		private Camera camera;

		protected override void Start()
		{
			base.Start();
		}
		public override void Show(bool show, object[] parameters)
		{
			base.Show(show, parameters);
		}
		public override void Reaction(Message message, object[] parameters)
		{
			base.Reaction(message, parameters);
			switch (message)
			{
			case Message.HighlighlerCreated:
				UIItemType.ItemLoginContext.Create(base.transform, new object[]
				{
					parameters.Get<IHighlightable>(0),
					parameters.Get<bool>(0),
					parameters.Get<IDamageHandler>(0)
				});
				break;
			case Message.Hit:
				// The camera is taken from the main camera service on the first hit that finds
				// none set, then reused for later hits.
				if (this.camera == null)
				{
					this.camera = StaticType.MainCamera.Instance<IMainCamera>().Camera;
				}
				UIItemType.ItemDamageContext.Create(this.root, new object[]
				{
					this.camera,
					parameters.Get<Vector3>(0),
					parameters.Get<float>(0),
					parameters.Get<Transform>(0)
				});
				break;
			}
		}
	}
}
