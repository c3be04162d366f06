namespace CyreLor.EDITOR
{
    /// <summary>
    /// The kind of a field in an editor window.
    /// </summary>
    public enum FieldType
    {
    }
}
