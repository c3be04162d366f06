/*
 * First-person look. Axis messages for Mouse_X and Mouse_Y store the latest values, and every
 * frame Update turns them into yaw and pitch on the transform, clamping pitch to ±85°. Start also
 * locks the cursor.
 */
using UnityEngine.UI;
using UnityEngine;

namespace CyreLor
{
	public class FPCamera : CameraBehaviour
    {
        #region COMPONENTS

        [SerializeField]
        private Vector2 sensitive = new Vector2(10f, 5f);

        private Vector3 localEuler = new Vector3();

        private Vector3 axis = new Vector3();

        #endregion


        #region UNITY METHODS

        protected override void Start()
        {
            base.Start();

            if (transform == null)
            {
                Debug.LogError("SET transform!!!", this);
                return;
            }
            
            StaticType.Input.AddSubscriber(this);

            Cursor.lockState = CursorLockMode.Locked;
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
        }

        #endregion
        

        #region SWITCHER

        /// <summary>
        /// The base call runs first. A stored axis value is kept until the next Axis message, so
        /// Update keeps turning at that rate in the meantime.
        /// </summary>
        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);

            switch (type)
            {
                case Message.Axis:

                    switch (parameters.Get<Axis>())
                    {
                        case Axis.Mouse_X:
                            axis.x = parameters.Get<float>();
                            break;
                        case Axis.Mouse_Y:
                            axis.y = parameters.Get<float>();
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion
        

        #region MOVEMENT

        private void Update()
        {
            if (transform == null)
            {
                return;
            }
            
            // Mouse Y drives pitch with the sign flipped. With sensitive.y 5, axis.y 1 and a 0.02
            // s frame, pitch drops by 0.1° per frame.
            localEuler.x += sensitive.y * -axis.y * Time.deltaTime;
            localEuler.y += sensitive.x * axis.x * Time.deltaTime;

            // The clamp stops the view going past 85° up or down, so it cannot flip over the
            // vertical.
            if (localEuler.x > 85f) localEuler.x = 85f;
            if (localEuler.x < -85f) localEuler.x = -85f;

            transform.localEulerAngles = localEuler;
        }

        #endregion
    }
}
