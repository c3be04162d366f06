/*
 * StateMachineBehaviour with no overridden callbacks, so it does nothing.
 */
using UnityEngine;

namespace CyreLor
{
    public class AnimatorEventsHandler : StateMachineBehaviour  {
        
   }
}
