/*
 * A static service with a generation call and a unit-type queue.
 */
namespace CyreLor
{
    public interface ICaseGenerator : IStatic
    {
        void Generate();
        void AddToQueue(int unitType);
    }
}
