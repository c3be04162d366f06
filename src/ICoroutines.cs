using System.Collections;

namespace CyreLor
{
    /// <summary>
    /// Runs coroutines for objects that can't host them, at most one per sender.
    /// </summary>
    public interface ICoroutines : IStatic
    {
        void StartStaticCoroutine(object sender, IEnumerator method);

        void StopStaticCoroutine(object sender);
    }
}
