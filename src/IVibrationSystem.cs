namespace CyreLor
{
    /// <summary>
    /// The device vibrator.
    /// </summary>
    public interface IVibrationSystem : IStatic
    {
        void Vibrate(long milliseconds);

        void Vibrate(long[] pattern, int repeat);
    }
}
