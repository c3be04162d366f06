/*
 * A window that shows itself when sign-in or a page change lands on the Base page, and hides on
 * battle or game-mode messages. In Start it adds the UI instance as its own subscriber and
 * registers with it. In OnDestroy it unregisters from it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class DelPageSwitcher : Window
    {
        public string Description
        {
            get { return "[DelPageSwitcher] " + name; }
            set { name = value; }
        }

        public override void Reaction(Message type, object[] parameters)
        {
            switch (type)
            {
                case Message.SignIn: 
                case Message.SetPage:
                    // SetPage for any other page leaves visibility as it is.
                    if (parameters.Get<Page>(0) == Page.Base) Show(true);
                    break;
                case Message.ToBattle:
                case Message.ToGameMode:
                    Show(false);
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();
			AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        protected override void OnDestroy () {
			base.OnDestroy ();
        	ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

    }
}
