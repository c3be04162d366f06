/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace CyreLor
{
    public class AutoCapturer : MonoBehaviour
    {
    }
}
