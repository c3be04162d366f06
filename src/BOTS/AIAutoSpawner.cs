/*
 * Attached through Create; on Start it runs a coroutine that waits 10 seconds per step and counts
 * count down to zero.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor.BOTS
{
    public class AIAutoSpawner : MonoBehaviour
    {
        [SerializeField]
        private int count = 5;

        public static void Create(GameObject gameObject)
        {
            gameObject.AddComponent<AIAutoSpawner>();
        }

        private void Start()
        {
            StartCoroutine(Spawning());
        }

        IEnumerator Spawning()
        {

            while(count > 0)
            {
                yield return new WaitForSeconds(10);
                count--;

                // count is decremented first, so a count of 5 gives teams 95 through 99.
                var team = 99 - count;
                var args = new object[] { team };                
                var way = ExtensionsBase.Instance<IWays>(StaticType.Ways).GetRandom();
            }
        }
    }

}
