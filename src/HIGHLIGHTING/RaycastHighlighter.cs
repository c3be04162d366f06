/*
 * Highlights whatever object sits under the screen centre. Each Update casts a ray from the camera
 * through the centre point against mask and finds an IHighlightable on the hit object's root. Set
 * then switches the highlight: the old target is turned off and the new one is turned on in its
 * team's colour. Each change is reported to subscribers as a Highlighted message. Start adds the
 * UI instance as a subscriber.
 */
using CyreLor.HIGHLIGHTING;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.HIGHLIGHTING {
    public class RaycastHighlighter : MonoBehaviour, ISender
    {
        [SerializeField] private Camera camera = null;
        [SerializeField] private Camera fovCamera = null;
        [SerializeField] private LayerMask mask = 0;

        IHighlightable hoByHover;

        private Vector3 screenPoint = new Vector3();
        
        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();

        public virtual Vector3 Point => hit.point;
        public string Description { get { return "[RaycastHighlighter] " + gameObject.name; } set { gameObject.name = value; } }

        List<ISubscriber> subscribers = new List<ISubscriber>();
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
           subscribers.Remove(subscriber);
        }

	    public void Event(Message message, params object[] parameters) 
	    {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(message, parameters);
            }
	    }

        void Start()
        {
            // Computed once, with integer division, e.g. 1920 by 1080 gives (960, 540).
            screenPoint = new Vector3(Screen.width / 2, Screen.height / 2);

            AddSubscriber(StaticType.UI.Instance());
        }

        void Update()
        {

            // Copying the other camera's field of view keeps the ray in line with what that camera
            // shows, e.g. when zoomed.
            if (fovCamera != null)
            {
                camera.fieldOfView = fovCamera.fieldOfView;
            }

            ray = camera.ScreenPointToRay(screenPoint);

            if (Physics.Raycast(ray, out hit, 500, mask) == true)
            {
               // The lookup is on the root transform, so a hit on any child collider selects the
               // whole object. If there is no IHighlightable there, the result is null and the
               // highlight is cleared.
               IHighlightable highlightable = hit.transform.root.GetComponent<IHighlightable>();
               Set(highlightable);
            }
            else
            {
               Set(null);
            }
        }

        private void Set(IHighlightable hoByHover)
        {
            // For the same target as before, nothing is switched and no message is sent.
            if (hoByHover == this.hoByHover)
                return;

            if (this.hoByHover != null)
            {
                this.hoByHover.Off();
                // Turning off is reported without arguments, before any message for the new
                // target.
                Event(Message.Highlighted);
            }

            this.hoByHover = hoByHover;

            if (this.hoByHover != null) {
                this.hoByHover.On(StaticType.TeamManager.Instance<ITeamManager>().GetColor(hoByHover.Team));
                Event(Message.Highlighted, this.hoByHover);
            }
        }
    }
}
