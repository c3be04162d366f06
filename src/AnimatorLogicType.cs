namespace CyreLor
{
    /// <summary>
    /// Which animator parameter set AnimatorSystemBase drives.
    /// </summary>
    public enum AnimatorLogicType
    {
        RifleAnimsetPro,
        ToonSoldiers,
        SimplePack,
        Animation
    }
}
