/*
 * A non-main camera that disables itself in Awake, registers with the scene's camera switcher in
 * Start and unregisters on destroy. Activate turns its Camera component on or off.
 */
using UnityEngine;

namespace CyreLor
{
    public class SimpleCamera : MonoBehaviour, ICamera
    {
        public string Name { get => name; }
        public bool IsMain { get => false; }
        [SerializeField] new Camera camera;
        public void Activate(bool on) => Camera.enabled = on;
        public void RegisterInSwitcher() => StaticType.CameraSwitcher.Instance<ICameraSwitcher>().AddCamera(this);
        public void UnRegisterInSwitcher() => StaticType.CameraSwitcher.Instance<ICameraSwitcher>().RemoveCamera(this);
        /// <summary>
        /// Resolves the camera lazily: the serialized one first, then one on this object, otherwise
        /// a newly added Camera, so Activate never works on null.
        /// </summary>
        Camera Camera
        {
            get
            {
                if (camera == null)
                {
                    camera = GetComponent<Camera>();
                    if (camera == null)
                    {
                        camera = gameObject.AddComponent<Camera>();
                    }
                }
                return camera;
            }
        }
        private void Awake() => Activate(false);
        private void Start() => RegisterInSwitcher();
        private void OnDisable() => Debug.Log($"Camera {Name} disabled!", this);
        private void OnDestroy() => UnRegisterInSwitcher();
    }
}
