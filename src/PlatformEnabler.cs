/*
 * Deactivates its GameObject at Start when the current platform reported by DevelopmentInfo is not
 * in the configured list.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
    public class PlatformEnabler : MonoBehaviour
    {
        [SerializeField]
        private List<PlatformType> platforms = null;

        // Use this for initialization
        void Start()
        {
            if(!platforms.Contains(StaticType.DevelopmentInfo.Instance<IDevelopmentInfo>().PlatformType))
            {
                gameObject.SetActive(false);
            }
        }

    }
}
