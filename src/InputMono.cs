/*
 * Feeds the first touch's per-frame pixel delta to PController.SetAxis on the same GameObject,
 * fetching the PController lazily with GetComponent.
 */
using UnityEngine;

namespace CyreLor
{
    public class InputMono : MonoBehaviour
    {
        public PController PController
        {
            get
            {
                if (pController == null)
                {
                    pController = GetComponent<PController>();
                }

                return pController;
            }
        }

        private PController pController;
        private bool controls;

        // Update is called once per frame
        void Update()
        {
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    // The flag is set on both Began and Ended and is never cleared here, so after
                    // the first such phase every later frame with a touch forwards its delta.
                    controls = true;
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    controls = true;
                }

                if (controls)
                {
                    Vector3 move = Input.touches[0].deltaPosition;
                    PController.SetAxis(move.x, move.y);
                }
            }
        }
    }
}
