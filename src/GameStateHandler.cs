/*
 * Long-lived coordinator of pages and input. It survives scene loads and subscribes to the Input
 * and UI senders, reacting to their messages in Reaction, and it broadcasts its own decisions
 * through Event to its subscribers, which begin with the UI instance. Page changes arrive as
 * SetPage messages, which shift currentPage into lastPage, and the Cancel button uses the
 * pageRelations table to choose the page to return to. Start runs Init once, which also registers
 * the handler in StaticContainer, and OnDestroy undoes the subscriptions and the registration.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    public class GameStateHandler : MonoBehaviour, IGameStateHandler
    {
        /// <summary>
        /// Each relation names a page, the page to return to from it, and whether it applies in
        /// battle; order matters because SetPreviousPage takes the first match.
        /// </summary>
        [SerializeField]
         private PageRelationship[] pageRelations;
        [SerializeField]
         private Page currentPage;
        [SerializeField]
         private Page lastPage;
         private bool isLogin;
         private bool isInited;
         /// <summary>
         /// Set when the Battle page opens and cleared only when Base opens, so menus opened during
         /// a battle still count as in battle.
         /// </summary>
         private bool isBattle;

        public bool IsLogin { get => isLogin; set => isLogin = value; }
        public Page CurrentPage { get => currentPage; set => currentPage = value; }
        public Page LastPage { get => lastPage; set => lastPage = value; }

        public string Description { get => "[GameStateHandler]"; set { } }
        public System.Collections.Generic.List<ISubscriber> Subscribers 
        { 
            get
            {
                if (subscribers == null)
                    subscribers = new System.Collections.Generic.List<ISubscriber>();
                return subscribers;
            }
        }

        private System.Collections.Generic.List<ISubscriber> subscribers = new System.Collections.Generic.List<ISubscriber>();

        /// <summary>
        /// A subscriber already in the list is ignored, so each subscriber receives an event once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        /// <summary>
        /// Broadcasts to subscribers in the order they were added; this handler's own Reaction is
        /// not called by it.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }



        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.SetPage:
                    // The old page is stored before the new one is read from the parameters.
                    // Battle locks the cursor, the exit, exit-confirmation and login pages unlock
                    // it, and other pages leave it as it is.
                    lastPage = currentPage;
                    currentPage = parameters.Get<Page>();
                    switch (currentPage)
                    {
                        case Page.Battle:
                            Event(Message.LockCursor, true);
                            isBattle = true;
                            break;
                        case Page.ExitMenu:
                            Event(Message.LockCursor, false);
                            break;
                        case Page.ApplyExit:
                            Event(Message.LockCursor, false);
                            break;
                        case Page.Login:
                            Event(Message.LockCursor, false);
                            break;
                        case Page.Base:
                            isBattle = false;
                            break;
                    }
                    break;

                case Message.Exit:
                    CloseGame();
                    break;

                case Message.Respawn:
                    // Only a respawn whose first bool parameter is true relocks the cursor and
                    // shows the translated spawn announcement.
                    if (parameters.Get<bool>())
                    {
                        Event(Message.LockCursor, true);
                        Event(Message.Annoncement, "iSpawn".Translate());
                    }
                    break;
                case Message.Button:
                    if (parameters.Get<ButtonKey>() == ButtonKey.Cancel)
                    {
                        switch (parameters.Get<ButtonMode>())
                        {
                            case ButtonMode.Pressed:
                                // CancelPage is sent with the page being left before the previous
                                // page is looked up.
                                Event(Message.CancelPage, CurrentPage);
                                SetPreviousPage(currentPage, lastPage);
                                break;
                        }
                    }

                    if (parameters.Get<ButtonKey>() == ButtonKey.LightItems)
                    {
                        switch (parameters.Get<ButtonMode>())
                        {
                            case ButtonMode.Pressed:
                                Event(Message.ShowDropedItem);
                                break;
                        }
                    }

                    if (parameters.Get<ButtonKey>() == ButtonKey.Tab)
                    {
                        switch (parameters.Get<ButtonMode>())
                        {
                            case ButtonMode.Pressed:
                                // Tab opens the result view only during battle; releasing Tab
                                // always closes it, and relocks the cursor only on the battle page.
                                if (CurrentPage == Page.Battle)
                                    Event(Message.Result, true, ResultContext.TabPressed);
                                break;
                            case ButtonMode.Up:
                                Event(Message.Result, false, ResultContext.TabPressed);
                                if (CurrentPage == Page.Battle)
                                    Event(Message.LockCursor, true);
                                break;
                        }
                    }
                    break;

                case Message.ApplyWindowApply:
                    // The confirmation counts only when the first bool is true; the page in the
                    // parameters then decides between broadcasting Exit (None) and Disconnect
                    // (Base).
                    if (parameters.Get<bool>())
                    {
                        var window = parameters.Get<Page>();
                        switch (window)
                        {
                            case Page.None:
                                Event(Message.Exit, true);
                                break;
                            case Page.Base:
                                Event(Message.Disconnect);
                                break;
                        }
                    }
                    break;
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.GameStateHandler;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        private void SetPreviousPage(Page currentPage, Page lastPage)
        {
            // Walks the relations in order. A relation for the current page with the same battle
            // flag wins if lastPage is its PreviousPage or the game is in battle; e.g. {Settings,
            // Base, false} returns from Settings to Base when Settings was opened from Base. A
            // relation for the current page also wins when the page was reopened over itself.
            Page page = Page.None;
            for (int i = 0; i < pageRelations.Length; i++)
            {
                if (pageRelations[i].CurrentPage == currentPage && isBattle == pageRelations[i].IsBattleRelation)
                {
                    if (LastPage == pageRelations[i].PreviousPage || isBattle)
                    {
                        page = pageRelations[i].PreviousPage;
                        break;
                    }
                }

                if (LastPage == currentPage && pageRelations[i].CurrentPage == currentPage)
                {
                    page = pageRelations[i].PreviousPage;
                    break;
                }
            }

            // A found page is requested through a SetPage broadcast. Otherwise, outside battle,
            // LastPage becomes the current page, so a later cancel matches the reopened-page
            // branch.
            if (page != Page.None)
            {
                Event(Message.SetPage, page);
                return;
            }

            if (!isBattle)
                LastPage = CurrentPage;
        }

        public void CloseGame()
        {
            // Disconnect is broadcast before quitting, so subscribers receive it while the
            // application is still running.
            Event(Message.Disconnect);
            Application.Quit();
        }

        void Awake()
        {
            // Keeps the handler, its subscriptions and its page history across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            if (!isInited)
                Init();
        }

        private void OnDestroy()
        {
            // Removes the handler from both senders and clears its StaticContainer slot.
            StaticType.UI.RemoveSubscriber(this);
            StaticType.Input.RemoveSubscriber(this);

            DeleteInstance();
        }

        private void Init()
        {
            // The UI instance receives this handler's events, while the handler listens to both
            // Input and UI; SaveInstance then makes it reachable through StaticContainer.
            AddSubscriber(StaticType.UI.Instance());
            StaticType.Input.AddSubscriber(this);
            StaticType.UI.AddSubscriber(this);

            SaveInstance();
            Debug.Log("[GameStateHandler] Inited");
            isInited = true;
        }
    }
}
