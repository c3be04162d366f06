/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace CyreLor.SCENE {
    public class HideoutMono : MonoBehaviour {

    }
}
