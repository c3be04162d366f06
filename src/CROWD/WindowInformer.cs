/*
 * A pop-up that shows a top caption, an optional bottom caption and an icon, then closes after a
 * delay. AfterShow takes the captions, the icon flag, the colour and the time from the parameters.
 * When PlayerCrowd values are passed, it replaces those values with a kill message built from the
 * killer and the killed player. Reaction runs AfterShow again when a SetPage for one of this
 * window's pages arrives while the pop-up is already visible, so the shown content is refreshed
 * with the new parameters.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    /// <summary> Window pop-up talk. </summary>
    public class WindowInformer : Window
    {
        /// <summary> Icon for pop-up info. </summary>
        [SerializeField]
        private Image informerIcon;

        /// <summary> The pop-up top text. </summary>
        [SerializeField]
        private TMPro.TextMeshProUGUI informerTopText;
        /// <summary> The pop-up bottom text. </summary>
        [SerializeField]
        private TMPro.TextMeshProUGUI informerBottomText;

        /// <summary> Time to show pop-up window. </summary>
        [SerializeField]
        [Range(1, 10)]
        private int showTimeByDefault = 2;

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            var caption1 = parameters.Get<string>(0);
            var caption2 = parameters.Get<string>(1);
            var activeIcon = parameters.Get<bool>(0);
            var color2 = parameters.Get<Color>(0);
            var time = parameters.Get<int>(0);

            // The top colour is reset on every show, so the colour from an earlier kill message
            // does not carry over.
            informerTopText.color = Color.white;

            var playerKiller = parameters.Get<PlayerCrowd>(0);
            var playerKilled = parameters.Get<PlayerCrowd>(1);

            // The first PlayerCrowd is read as the killer and the second as the killed. With no
            // killer, the plain captions from the parameters are used unchanged.
            if (playerKiller != default)
            {
                if(playerKilled != default)
                {
                    
                    // With both players present, the top line names the killed player in that
                    // player's colour. The bottom line names the killer, shown as "you" in red
                    // when the killer is local.
                    if (playerKilled.Controller.IsMine)
                        caption1 = "caption_you_kill".Translate();
                    else
                        caption1 = playerKilled.Nick +  "caption_kill_to".Translate();

                    informerTopText.color = playerKilled.Color;


                    if (playerKiller.Controller.IsMine)
                    {
                        caption2 = "caption_you".Translate();
                        color2 = Color.red;
                        activeIcon = true;
                    }
                    else
                    {
                        caption2 = playerKiller.Nick;
                        color2 = playerKiller.Color;
                        activeIcon = true;
                    }

                }
                else
                    if(playerKiller.Controller.IsMine)
                {
                    // Killer only, and the killer is local: the top caption turns red and the
                    // bottom caption and icon are hidden.
                    caption1 = "caption_killed".Translate();
                    caption2 = string.Empty;

                    informerTopText.color = Color.red;

                    activeIcon = false;
                }
                else
                {
                    // Killer only, and the killer is remote: the top caption uses the kill key and
                    // the bottom line names that player in their colour, with the icon shown.
                    caption1 = "caption_you_kill".Translate();
                    caption2 = playerKiller.Nick;

                    color2 = playerKiller.Color;

                    activeIcon = true;
                }
            }

            informerIcon.gameObject.SetActive(activeIcon);
            // Empty captions hide their text objects, and the bottom text and colour are written
            // only when its caption is non-empty.
            informerTopText.gameObject.SetActive(!caption1.IsNullOrEmpty());
            informerBottomText.gameObject.SetActive(!caption2.IsNullOrEmpty());

            informerTopText.text = caption1.Translate();
            if (!caption2.IsNullOrEmpty())
            {
                informerBottomText.text = caption2.Translate();
                informerBottomText.color = color2;
            }

            // A positive time from the parameters wins. For example, time 5 closes after 5, while
            // time 0 falls back to showTimeByDefault, which is 2 unless changed in the inspector.
            Close( time > 0 ? time : showTimeByDefault);
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.SetPage:
                    // Runs only while visible: the base handles the message first, then the
                    // content is refreshed when the page belongs to this window.
                    if(onScreen)
                    {
                        if (pages.Contains(parameters.Get<Page>(0)))
                            AfterShow(parameters);
                    }
                    break;
            }
        }
    }
}
