/*
 * A base UI window that shows or hides itself by page, listens to one or more message senders and
 * forwards its own events to subscribers. Start registers the window with each configured sender
 * (only the UI sender when none are set), runs Initialize to hide it if hideOnStart is set, and
 * adds the UI instance as a subscriber so that Event calls reach it. Show changes activation only
 * when the requested state differs from onScreen, then calls AfterShow or AfterHide, which
 * announce the window type, play the configured sounds and, on hide, send the next queued event.
 * Close requests pageOnClose from the UI, at once or after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// The Window class.
    /// </summary>
    public class Window : UIBase, ISubscriber, ISender
    {
        #region Editor
        /// <summary>
        /// Category reported in WindowOpened and WindowClosed events; WindowType.None suppresses
        /// both events.
        /// </summary>
        [SerializeField]
        protected WindowType type;

        /// <summary>
        /// Pages on which this window is visible. Start replaces a null or empty list with
        /// Page.Base alone.
        /// </summary>
        [SerializeField]
        protected List<Page> pages;

        /// <summary>
        /// When true, Initialize hides the window during Start. Because onScreen starts true, that
        /// hide passes Show's state check.
        /// </summary>
        [SerializeField]
        private bool hideOnStart = true;

        /// <summary>
        /// Static types of the senders this window subscribes to in Start and unsubscribes from in
        /// OnDestroy.
        /// </summary>
        [SerializeField]
        private StaticType[] senders;

        /// <summary>
        /// When true, each show stretches the rect to fill its parent: anchors become 0..1 and the
        /// size delta becomes zero.
        /// </summary>
        [SerializeField]
        private bool alignToScreenSize;

        [SerializeField]
        private Vector2 anchoredPosition = new Vector2();

        /// <summary>
        /// Sound index played after showing; any negative value disables it.
        /// </summary>
        [SoundMixerSelectorAttribute(SoundMixer.UI, SoundMixer.Effect)]
        [SerializeField]
        private int soundShow = -1;
        /// <summary>
        /// Sound index played after hiding. A negative value disables it, and the hide done by
        /// Initialize stays silent because firstHideComplete is still false at that point.
        /// </summary>
        [SoundMixerSelectorAttribute(SoundMixer.UI, SoundMixer.Effect)]
        [SerializeField]
        private int soundHide = -1;
        #endregion

        #region Components
        /// <summary>
        /// Last state passed to Show. It starts true to match an active object, so a first
        /// Show(true) returns without doing anything.
        /// </summary>
        protected bool onScreen = true;

        [SerializeField]
        protected Page pageOnClose = Page.Main;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// Becomes true at the end of Initialize. From then on, hiding plays soundHide.
        /// </summary>
        private bool firstHideComplete = false;

        /// <summary>
        /// Pending delayed close. Close keeps at most one running.
        /// </summary>
        private Coroutine closeWindowCoroutine;
        #endregion

        #region System

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[Window] " + rectTransform.GetName();
            }

            set
            {
                name = value;
            }
        }

        #endregion

        #region ISubscriber

        /// <summary>
        /// Reaction to specified message
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="parameters">Parameters.</param>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.SetPage)
            {
                Page page = parameters.Get<Page>(0);
                // The window shows only when the requested page is in its list, so one SetPage
                // message opens the matching windows and closes the rest. The whole parameter
                // array is passed on to AfterShow or AfterHide.
                Show(pages.Contains(page), parameters);
            }
        }

        #endregion

        #region ISender

        /// <summary>
        /// Gets the subscribers.
        /// </summary>
        /// <value>The subscribers.</value>
        public List<ISubscriber> Subscribers
        {
            get
            {
                // Recreates the list if it is null, so the getter never returns null.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// Adds the subscriber.
        /// </summary>
        /// <param name="subscriber">Subscriber.</param>
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber receives every event once.
            if (subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        /// <summary>
        /// Removes the subscriber.
        /// </summary>
        /// <param name="observer">Observer.</param>
        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        /// <summary>
        /// The event reaction.
        /// </summary>
        /// <param name="type">type of message.</param>
        /// <param name="parameters">message parameters.</param>
        public void Event(Message type, params object[] parameters)
        {
            // Subscribers are called in the order they were added.
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region Mono

        /// <summary>
        /// On script is being loaded
        /// </summary>
        protected virtual void Start()
        {
            // With no senders configured, the window listens only to the UI sender.
            if (senders == null || senders.Length == 0)
            {
                senders = new StaticType[]
                {
                    StaticType.UI
                };
            }
            // Outside play mode the window neither initializes nor registers with senders; only
            // the pages default below is applied.
            if (Application.isPlaying)
            {
                Initialize();
            }
            if (Application.isPlaying)
            {
                for (int i = 0; i < senders.Length; i++)
                {
                    ExtensionsBase.AddSubscriber(senders[i], this);
                    Debug.LogFormat("Sender '{0}' add window '{1}'", senders[i], name);
                }
                // Adds the UI instance as a subscriber so that Event messages from this window
                // reach the UI.
                AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            }
            pages = pages == null || pages.Count == 0 ? new List<Page>() { Page.Base } : pages;
        }

        /// <summary>
        /// OnDestroy is called for the destroyed object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Unsubscribes from the same senders that Start registered.
            if (Application.isPlaying)
            {
                for (int i = 0; i < senders.Length; i++)
                {
                    ExtensionsBase.RemoveSubscriber(senders[i], this);
                }
            }
        }

        /// <summary>
        /// OnDisable is called for destroyed, unloaded or deactivated object.
        /// </summary>
        void OnDisable()
        {

        }

        #endregion

        #region Interactive

        /// <summary>
        /// Raises the close action.
        /// </summary>
        public virtual void Close(float timeout = -1)
        {
            // Any pending delayed close is stopped first, so repeated calls never stack; the
            // latest call decides the timing.
            if(closeWindowCoroutine != null)
            {
                StopCoroutine(closeWindowCoroutine);
                closeWindowCoroutine = null;
            }
            // A zero or negative timeout, including the default -1, closes at once. Close(2f)
            // instead requests the page after two seconds.
            if(timeout <= 0)
            {
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, pageOnClose);
            }
            else
            {
                closeWindowCoroutine = StartCoroutine(OnTimeoutClose(timeout));
            }
        }

        IEnumerator OnTimeoutClose(float time)
        {
            yield return new WaitForSeconds(time);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, pageOnClose);
        }

        #endregion
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape closes the window when there is no tutorial data or the tutorial is
                // completed.
                if (DataTutorial == null || DataTutorial.IsCompleted)
                {
                    Close();
                }
            }
        }

        #region Initialization

        /// <summary>
        /// Initialize window.
        /// </summary>
        protected virtual void Initialize()
        {
            if (hideOnStart)
            {
                Show(false);
            }
            // Set even when hideOnStart is false, so every later hide may play its sound.
            firstHideComplete = true;
        }

        #endregion
        #region IOn

        /// <summary>
        /// Shows or hides the window.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="parameters">Parameters.</param>
        public virtual void Show(bool show, params object[] parameters)
        {
            // Returning early when the state is unchanged keeps repeated SetPage messages from
            // replaying events and sounds.
            if (onScreen == show)
            {
                return;
            }
            onScreen = show;
            gameObject.SetActive(show);

            if (show)
            {
                // The stored position is applied again on every show, so a position changed while
                // the window was visible does not persist.
                rectTransform.anchoredPosition = anchoredPosition;
                if (alignToScreenSize)
                {
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.sizeDelta = Vector2.zero;
                }
                AfterShow(parameters);
            }
            else
            {
                AfterHide(parameters);
            }
        }
        /// <summary>
        /// Announces the opening to UI subscribers, unless the type is None, and plays the show
        /// sound.
        /// </summary>
        protected virtual void AfterShow(params object[] parameters)
        {
            if (type != WindowType.None)
            {
                ExtensionsBase.Event(StaticType.UI, Message.WindowOpened, type);
            }
            if (soundShow >= 0)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundShow);
            }
        }
        protected virtual void AfterHide(params object[] parameters)
        {
            if (type != WindowType.None)
            {
                ExtensionsBase.Event(StaticType.UI, Message.WindowClosed, type);
            }
            // On each hide, if an events queue exists, it sends its next queued event.
            if (ExtensionsBase.Exists(StaticType.EventsQueue))
            {
                ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).SendFromQueue();
            }
            if (soundHide >= 0 && firstHideComplete)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundHide);
            }
        }
        #endregion
    }
}
