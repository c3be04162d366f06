/*
 * Fades a set of renderers when the UI channel sends Zoom: a true first parameter sets each
 * material's alpha to the configured value, and false restores full opacity. The component
 * subscribes to the UI in Start and unsubscribes in OnDestroy, so it reacts only while it exists.
 */
using UnityEngine;

namespace CyreLor
{
    public class AlphaTweener : MonoBehaviour
        , IAlphaTweener
    {
        [SerializeField] private Renderer[] renderers;
        [SerializeField] private float alpha = 0.1f;

        public string Description
        {
            get { return "[AlphaTweener] " + name; }
            set { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Zoom:
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {                      
                        // Empty slots in the serialized array are skipped rather than failing the
                        // whole loop.
                        if(renderers[i] == null) continue;
                        
                        var color = renderers[i].material.color;
                        // Color is a struct, so it is read, changed and written back; for example,
                        // Zoom(true) with alpha 0.1 gives a = 0.1.
                        color.a = parameters.Get<bool>(0) ? alpha : 1.0f;
                        renderers[i].material.color = color;
                    }
                }
                break;
            }
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
