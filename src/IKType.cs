namespace CyreLor
{
    /// <summary>
    /// Which rig an IK element belongs to.
    /// </summary>
    public enum IKType
    {
        ThirdPerson
    }
}
