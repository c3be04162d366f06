/*
 * Root UI controller, kept as the single UI instance across scenes: a second copy destroys itself,
 * while the first registers in StaticContainer and survives scene loads. It relays every message
 * it receives to its own subscribers, then maps the message to a current page and announces that
 * page with SetPage. Page prefab sets are loaded from resource paths through an Instantiator and
 * replaced when the path changes, either per requested page or per loaded level depending on the
 * mode. It also scales a constant-pixel canvas to the screen and moves an optional trail effect
 * under the pointer or first touch each frame.
 */
using CyreLor;
using CyreLor.ATTRIBUTES;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class UIMain : MonoBehaviour, IUI, IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// SceneLoading swaps prefab sets on LevelLoaded; PageChanging swaps them on RequestPage
        /// and adds the common set once.
        /// </summary>
        [SerializeField] private UIInstantiateMode mode = UIInstantiateMode.SceneLoading;
        [SerializeField] private Page startPage = Page.Login;

        /// <summary>
        /// Start loads this path first; if it is empty, the battle or base path is chosen from the
        /// scene manager.
        /// </summary>
        [SerializeField] private string pathToLoading = "UI/Parts/Loading";
        [SerializeField] private string pathToBase = "UI/Parts/Base";
        [SerializeField] private string pathToBattle = "UI/Parts/Battle";
        [SerializeField] private string pathToCommon = "UI/Parts/Common";

        /// <summary>
        /// Picks which screen axis drives the scale factor in Awake: height when true, width when
        /// false.
        /// </summary>
        [SerializeField] private bool portrait = true;

        [SerializeField] private Vector2 referenceResolution = new Vector2(1920f, 1080f);

        /// <summary>
        /// Page last set by Reaction; cursor state and SetPage follow it.
        /// </summary>
        [SerializeField] private Page currentPage;

        [SerializeField] private Canvas canvas;
        [SerializeField] private CanvasScaler canvasScaler;

        [SerializeField] private Transform root;

        /// <summary>
        /// -1 means no trail is created.
        /// </summary>
        [SerializeField] [EffectSelector] private int trailEffect = -1;

        /// <summary>
        /// Set once the common prefab set has been created, so it is created only once.
        /// </summary>
        private bool isCommonInstantiated;

        /// <summary>
        /// Path of the loaded prefab set; asking for the same path again does nothing.
        /// </summary>
        private string currentPath = string.Empty;

        /// <summary>
        /// K is the canvas scale factor.
        /// </summary>
        public float K => canvas.scaleFactor;
        public Transform Root => root;
        public Page CurrentPage => currentPage;
        public Canvas Canvas => canvas;

        private RectTransform trail;

        private System.Collections.Generic.List<ISubscriber> subscribers;


        public virtual void Reaction(Message message, params object[] parameters)
        {
            // Forwarding comes before the page switch, so subscribers see the original message
            // before the SetPage it causes.
            Event(message, parameters);
            switch (message)
            {
                case Message.ItemsInited:
					break;

                case Message.RequestPage:
                    currentPage = parameters.Get<Page>(0);
                    // Logs only in the editor or in development builds.
                    if (Application.isEditor || Debug.isDebugBuild) Debug.LogFormat("Request page [{0}]", currentPage.ToString().FormatString("color:magenta"));
                    // The cursor is enabled on every page except Battle, when a cursor controller
                    // exists.
                    if (ExtensionsBase.Exists(StaticType.CursorController))
                        ExtensionsBase.Instance<ICursorController>(StaticType.CursorController).EnableCursor(currentPage != Page.Battle);

                    // In PageChanging mode the prefab set is swapped per page, before the page is
                    // set, as in SceneLoading mode. The common set is created once, on the first
                    // Base page, after it is set.
                    if (mode == UIInstantiateMode.PageChanging)
                    {
                        switch (currentPage)
                        {
                            case Page.LoadingScreen: 
								Instantiate (pathToLoading);
								break;
                            case Page.Base: 
								Instantiate (pathToBase); 
								break;
                            case Page.Battle: 
								Instantiate (pathToBattle); 
								break;
                        }
                    }
                    // SetPage carries the same parameter array as the request.
                    Event(Message.SetPage, parameters);
					if (mode == UIInstantiateMode.PageChanging && currentPage == Page.Base && !isCommonInstantiated)
					{
						Instantiator.Create (gameObject, pathToCommon);
						isCommonInstantiated = true;
					}
                    break;

                // SignIn and ToHangar both land on Base.
                case Message.SignIn:
                    currentPage = Page.Base;
                    Event(Message.SetPage, currentPage);
                    break;
                case Message.ToHangar:
                    currentPage = Page.Base;
                    Event(Message.SetPage, currentPage);
                    break;
                case Message.ToShop:
                    currentPage = Page.Shop;
                    Event(Message.SetPage, Page.Shop);
                    break;
                case Message.ToEquipment:
                    currentPage = Page.Equipment; Event(Message.SetPage, currentPage);
                    break;
                case Message.ToGameMode:
                    currentPage = Page.GameMode;
                    Event(Message.SetPage, currentPage);
                    break;
                case Message.ToSettings:
                    currentPage = Page.Settings;
                    Event(Message.SetPage, currentPage);
                    break;
                case Message.ToBattle:
                    // ToBattle moves to Loading; in SceneLoading mode, Battle is set later by
                    // LevelLoaded.
                    currentPage = Page.Loading;
                    Event(Message.SetPage, currentPage);
                    break;
                case Message.ExitMenu:
                    currentPage = Page.ExitMenu;
                    Event(Message.SetPage, currentPage);
                    break;
                case Message.LevelLoaded:
                    // The bool tells whether the loaded level is a battle: true loads the battle
                    // set and page Battle, false loads the base set and page Base.
                    if (mode == UIInstantiateMode.SceneLoading)
                    {
                        Instantiate(parameters.Get<bool>(0) ? pathToBattle : pathToBase);
                        currentPage = parameters.Get<bool>(0) ? Page.Battle : Page.Base;
                        // This SetPage carries the page first, then the original parameter array
                        // as a single second element.
                        Event(Message.SetPage, currentPage, parameters);
                    }
                    break;
				case Message.ApplyExitWindow:
					// The exit window data goes out before the page changes to ApplyExit.
					Event (Message.ApplyExitWindowData, parameters.Get<string> (0),parameters.Get<Page>(0));
					currentPage = Page.ApplyExit;
					Event (Message.SetPage, currentPage, parameters);
					break;
				case Message.OptionOk: case Message.OptionCancel: 
					// Options close back to ExitMenu if that was the game-state handler's last
					// page, and otherwise to Base.
					if (ExtensionsBase.Instance<IGameStateHandler>(StaticType.GameStateHandler).LastPage == Page.ExitMenu) currentPage = Page.ExitMenu;
						else currentPage = Page.Base;
					Event (Message.SetPage, currentPage);
					break;
				case Message.ApplyWindowCancel:
					// Cancelling an apply window returns to the page the game-state handler
					// recorded last.
					currentPage = ExtensionsBase.Instance<IGameStateHandler>(StaticType.GameStateHandler).LastPage;
					Event (Message.SetPage, currentPage);
					break;
				case Message.ExitMenuReturn:
					// Leaving the exit menu goes straight back to Battle.
					currentPage = Page.Battle; 
					Event (Message.SetPage, currentPage);
					break;
				case Message.TranslateAll:
                    if (currentPage != Page.Battle) StartCoroutine(LoadedRoutine());
                    break;
            }
        }

        public string Description {
            get { return "[UIMain] " + name; }
            set { name = value; }
        }


        public System.Collections.Generic.List<ISubscriber> Subscribers {
            get {
                if (subscribers == null) subscribers = new System.Collections.Generic.List<ISubscriber> ();
                return subscribers;
            }
        }


        public void AddSubscriber (ISubscriber subscriber)
        {
            // Duplicates are ignored.
            if (Subscribers.Contains (subscriber))
                return;

            Subscribers.Add (subscriber);
        }

        public void RemoveSubscriber (ISubscriber observer)
        {
            Subscribers.Remove (observer);
        }

        public void Event (Message type, params object[] parameters)
        {
            // Count is read on every pass, so subscribers added during dispatch are also called.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction (type, parameters);
            }
        }

        /// <summary>
        /// UI is the key under which SaveInstance and DeleteInstance store this object in
        /// StaticContainer.
        /// </summary>
        public StaticType StaticType { get { return StaticType.UI; } }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        public bool IsEmpty {get{
            return false;
        }}

        private void Awake()
        {
            // A second UIMain destroys its GameObject; Destroy is deferred, so the rest of Awake
            // still runs for it this frame.
            if (ExtensionsBase.Exists (StaticType.UI) && ExtensionsBase.Instance (StaticType.UI) != this)
            {
                Destroy (gameObject);
            }
            else
            {
                SaveInstance ();
                // Applied to the root transform so the whole UI hierarchy survives scene loads.
                DontDestroyOnLoad (transform.root);
            }
            if (canvasScaler != null && canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ConstantPixelSize)
            {
                // E.g. portrait on a screen 2400 pixels high with a reference height of 1080 gives
                // 2400 / 1080, about 2.22.
                canvasScaler.scaleFactor = portrait ? Screen.height / referenceResolution.y : Screen.width / referenceResolution.x;
            }
            if (trailEffect != -1)
            {
                // The trail is created once by the effects service, parented under root at unit
                // scale, and hidden until there is input.
                trail = (RectTransform)ExtensionsBase.Instance<IEffects> (StaticType.Effects).Play (trailEffect, root.position, Quaternion.identity);
                trail.SetParent (root);
                trail.localScale = Vector3.one;
                trail.gameObject.SetActive (false);
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.SceneManager, this);
            // Registers with the scene manager. A non-empty pathToLoading wins; otherwise the
            // battle or base path is chosen by InBattle.
            Instantiate (pathToLoading.IsNullOrEmpty() ? ExtensionsBase.Instance<ISceneManager> (StaticType.SceneManager).InBattle ? pathToBattle : pathToBase : pathToLoading);
        }

        private IEnumerator LoadedRoutine()
        {
            yield return new WaitForEndOfFrame ();
        }

        private void Instantiate(string path)
        {
            if (Application.isEditor || Debug.isDebugBuild) Debug.Log(name + " Instantiate: " + path);
            // For a new path, every object of the old Instantiator is destroyed before the new one
            // is created, and this object subscribes to the new one so its messages reach
            // Reaction.
            if (currentPath == path) return;
            currentPath = path;
            if (instantiator != null) instantiator.DestroyAll();
            instantiator = Instantiator.Create(gameObject, path);
            instantiator.AddSubscriber(this);
        }

        private void Update()
        {
            // In the editor the trail follows the held left mouse button; in builds it follows the
            // first touch; with no input it is hidden.
            if (trail == null) return;
            bool show = false;
            Vector3 position = Vector3.zero;
            if (Application.isEditor)
            {
                if (Input.GetMouseButton (0))
                {
                    position = Input.mousePosition;
                    show = true;
                }
                else
                {
                    show = false;
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    position = Input.GetTouch (0).position;
                    show = true;
                }
                else
                {
                    show = false;
                }
            }
            if (show)
            {
                // The active state is changed only when it differs, not every frame.
                if (!trail.gameObject.activeSelf) trail.gameObject.SetActive (true);
                trail.anchoredPosition = position.ToUI();
            }
            else
            {
                if(trail.gameObject.activeSelf) trail.gameObject.SetActive (false);
            }
        }

        private Instantiator instantiator;

        private void OnDestroy()
        {
            // Only the registered instance clears the slot, so a destroyed duplicate leaves the
            // original in place.
            if (!StaticContainer.Get(StaticType).Equals(this)) return;
            DeleteInstance();
        }
    }
}
