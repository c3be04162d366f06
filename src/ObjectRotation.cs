/*
 * Spins the object every frame by an Euler rate in degrees per second, which SetAxis can change. A
 * PickedUp message disables the component, and that stops Update and therefore the spinning.
 */
using UnityEngine;

namespace CyreLor
{
    public class ObjectRotation : MonoBehaviour, IPickUpSubscriber
    {
        [SerializeField] private Vector3 euler;
        public void SetAxis(Vector3 euler)
        {
            this.euler = euler;
        }

        private void Update()
        {
            // Scaling by deltaTime keeps the rotation rate independent of the frame rate.
            transform.Rotate(euler * Time.deltaTime);
        }

        #region ISubscriber
        public string Description
        {
            get => "[ObjectRotation] " + name;
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.PickedUp:
                    enabled = false;
                    break;
            }
        }
        #endregion
    }
}
