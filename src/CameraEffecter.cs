using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The zoom of a camera: on while the UI reports Zoom(true); the zoomed field of view is
    /// picked within ZoomFOV by the UI's ZoomPercent, and the lens shows it while zoomed.
    /// </summary>
    public class CameraEffecter : MonoBehaviour, ICameraEffecter, ISubscriber
    {
        [SerializeField] private Camera camera;
        [SerializeField] private Clamper zoomFOV = new Clamper(10f, 30f, 60f);

        public bool InZoom { get; private set; }

        public Clamper ZoomFOV => zoomFOV;

        public string Description
        {
            get => "[CameraEffecter] " + name;
            set => name = value;
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Zoom:
                    InZoom = parameters.Get<bool>(0);
                    break;
                case Message.ZoomPercent:
                    zoomFOV.current = zoomFOV.GetPercent(parameters.Get<float>(0));
                    break;
                default:
                    return;
            }
            camera.fieldOfView = InZoom ? zoomFOV.current : zoomFOV.Max;
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
