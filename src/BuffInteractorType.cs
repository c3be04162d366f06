namespace CyreLor
{
    /// <summary>
    /// What a buff interactor sits on, so a bonus reaches only the matching one.
    /// </summary>
    public enum BuffInteractorType
    {
        Unit,
        Weapon
    }
}
