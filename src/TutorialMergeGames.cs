/*
 * Tutorial service registered under the Tutorial static type; it only holds a completion flag for
 * other code to read and set.
 */
using UnityEngine;

namespace CyreLor
{
    public class TutorialMergeGames : StaticBehaviour, ITutorial
    {
        // ПОЛЯ И СВОЙСТВА

        #region  

        public bool IsComplete { get; set; }
        public override StaticType StaticType => StaticType.Tutorial;

        #endregion

        // СТАНДАРТНЫЕ МЕТОДЫ

        #region 
        private void Start()
        {
        }

        #endregion
    }
}
