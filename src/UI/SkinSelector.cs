/*
 * Lets the player step through the hero's skins and shows the current skin's name. Each button
 * sends NextSkin with a step of 1 or -1 to the UI hub. The SkinSet message then arrives from the
 * same hub, to which this component subscribes in Start and unsubscribes in OnDestroy. Its
 * texture's name goes into the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Skin picker of the equipment window: its buttons step the hero's skins through NextSkin, and
    /// it shows the name of the skin set last.
    /// </summary>
    public class SkinSelector : UIBase, ISubscriber
    {
        [SerializeField] private Text skinName;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button previousButton;

        public string Description
        {
            get
            {
                return "[SkinSelector] " + name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// SkinSet is the only message handled; its first parameter is read as the skin texture,
        /// and any other message is ignored.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SkinSet:
                    Texture2D skin = parameters.Get<Texture2D>(0);
                    // If there is no label or no texture, the shown name stays as it was.
                    if (skinName != null && skin != null)
                    {
                        skinName.text = skin.name;
                    }
                    break;
            }
        }

        public void NextButtonClick()
        {
            // The int after NextSkin is the step; 1 here and -1 in PreviousButtonClick move
            // through the skins in opposite directions.
            StaticType.UI.Reaction(Message.NextSkin, 1);
        }

        public void PreviousButtonClick()
        {
            StaticType.UI.Reaction(Message.NextSkin, -1);
        }

        private void Start()
        {
            // Button listeners and the hub subscription are added only while the application is
            // playing.
            if (!Application.isPlaying)
            {
                return;
            }

            if (nextButton != null) nextButton.onClick.AddListener(NextButtonClick);
            if (previousButton != null) previousButton.onClick.AddListener(PreviousButtonClick);
            StaticType.UI.AddSubscriber(this);
        }

        private void OnDestroy()
        {
            StaticType.UI.RemoveSubscriber(this);
        }
    }
}
