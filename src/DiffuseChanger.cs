/*
 * Swaps the main texture on a set of renderers on a SetTeam message, using the first parameter as
 * the index into the textures array.
 */
using UnityEngine;

namespace CyreLor
{
    public class DiffuseChanger : MonoBehaviour
        , ICustomizer
    {
        [SerializeField]
        private Renderer[] renderers;

        [SerializeField]
        private Texture[] textures;

        public string Description
        {
            get { return "[DiffuseChanger] " + name; }
            set { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SetTeam:
                    {
                        for (int i = 0; i < renderers.Length; i++)
                        {
                            if (renderers[i] == null) continue;

                            // The team index picks one texture for every renderer; for example,
                            // team 1 applies textures[1]. An index outside the textures array
                            // throws.
                            renderers[i].material.mainTexture = textures[parameters.Get<int>(0)];
                        }
                    }
                    break;
            }
        }
    }
}
