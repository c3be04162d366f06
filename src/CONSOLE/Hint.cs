/*
 * Pairs one serialized cheat with several argument strings and builds a complete command line from
 * each pair.
 */
namespace CyreLor.CONSOLE
{
    [System.Serializable]
    public class Hint
    {
        [UnityEngine.SerializeField] private Cheat cheat;
        [UnityEngine.SerializeField] private string[] values;

        public string[] list
        {
            get
            {
                // Produces one line per value, so an empty values array gives an empty result.
                // Each line is the cheat's text, a space, then the value.
                string[] result = new string[values.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = cheat + " " + values[i];
                }
                return result;
            }
        }
    }
}
