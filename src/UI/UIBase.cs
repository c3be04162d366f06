/*
 * Base class for the UI components. It caches its RectTransform once, and looks up shared services
 * and data through ExtensionsBase on first use, keeping each result. With ExecuteInEditMode, Awake
 * and therefore Init also run in the editor. Overrides such as ToggleReactor's call base.Init
 * first to get the RectTransform.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor.UI
{
    [ExecuteInEditMode]
    public class UIBase : MonoBehaviour
    {
        [SerializeField] protected RectTransform rectTransform;
        /// <summary>
        /// Serialized, so an object saved with true skips the lookup in Init and keeps the
        /// serialized rectTransform.
        /// </summary>
        [SerializeField] protected bool inited;
        /// <summary>
        /// Id of the tutorial data that DataTutorial loads.
        /// </summary>
        [SerializeField] private string dataTutorialId = "tutorials.main";

        private IPayer payer;
        private IUI ui;
        private IMainCamera mainCamera;
        private IResourcesLoader resourcesLoader;
        private DataTutorial dataTutorial; 


        protected IPayer Payer
        {
            get
            {
                // Payer is resolved as the common profile instance.
                if (payer == null) payer = ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon);
                return payer;
            }
        }

        protected IUI UI
        {
            get
            {
                if (ui == null) ui = ExtensionsBase.Instance<IUI>(StaticType.UI);
                return ui;
            }
        }

        protected IMainCamera MainCamera
        {
            get
            {
                if (mainCamera == null) mainCamera = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera);
                return mainCamera;
            }
        }

        public IResourcesLoader ResourcesLoader
        {
            get
            {
                if(resourcesLoader==null) resourcesLoader = ExtensionsBase.Instance<IResourcesLoader>(StaticType.ResourcesLoader);
                return resourcesLoader;
            }
        }

        /// <summary>
        /// Looked up by dataTutorialId; a null result is looked up again on the next access.
        /// </summary>
        protected DataTutorial DataTutorial { get{ 
            if(dataTutorial == null) dataTutorial= ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, dataTutorialId); return dataTutorial;} }

        /// <summary>
        /// Width and Height read sizeDelta, which equals the visible size only when the anchors do
        /// not stretch.
        /// </summary>
        protected float Width => rectTransform.sizeDelta.x;

        protected float Height => rectTransform.sizeDelta.y;

        protected virtual void Awake() => Init();

        protected virtual void Init()
        {
            if (inited) return;
            rectTransform = GetComponent<RectTransform>();
            inited = true;
        }

        /// <summary>
        /// These helpers forward to ExtensionsBase unchanged.
        /// </summary>
        public T GetRef<T> (ReferenceType type, string id) where T : Reference
        {
            return ExtensionsBase.GetRef<T> (type, id);
        }

        public T GetRefs<T> (ReferenceType type) where T : ReferenceCollection
        {
            return ExtensionsBase.GetRefs<T> (type);
        }

        public T GetData<T> (ReferenceType type, string id) where T : Data
        {
            return ExtensionsBase.GetData<T> (type, id);
        }

        public T GetDatas<T> (ReferenceType type) where T : DataCollection
        {
            return ExtensionsBase.GetDatas<T> (type);
        }
        
    }
}
