/*
 * A subscriber whose Reaction matches Message.Axis but takes no action; Start and Update are
 * empty, so it has no effect on the object.
 */
using UnityEngine;

namespace CyreLor
{
    public class CharacterInput : MonoBehaviour, ISubscriber
    {
        public string Description { get => name; set => name = value; }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Axis:
                    break;
            }
        }

        private void Start()
        {
                    
        }

        private void Update()
        {

        }
    }
}
