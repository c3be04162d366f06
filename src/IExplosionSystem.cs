namespace CyreLor
{
    /// <summary>
    /// Area damage around a point.
    /// </summary>
    public interface IExplosionSystem : IStatic
    {
        void Explosion(params object[] parameters);
    }
}
