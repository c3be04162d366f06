/*
 * Unity component holding a serialized input field; Start returns early when none is assigned and
 * does nothing more.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.NET
{
    public class Login : MonoBehaviour
    {
        [SerializeField] private InputField input;

        void Start()
        {
            if (input == null)
            {
                return;
            }
        }

        public void Change()
        {
            
        }
    }
}
