namespace CyreLor
{
    /// <summary>
    /// The highlight of an interactive object.
    /// </summary>
    public interface IHighlightableObject
    {
        void SetHighlighted(bool value);
    }
}
