/*
 * On Start, loads the object at the Resources path and instantiates it as a child of point.
 */
using UnityEngine;

namespace CyreLor
{
    public class HandsController : MonoBehaviour
    {
        [SerializeField]
        private Transform point;
        [SerializeField]
        private string path = "Models/Hands/HandsMilitary";

        void Start()
        {
            Instantiate(Resources.Load(path), point);
        }
    }
}
