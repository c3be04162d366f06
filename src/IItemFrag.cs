namespace CyreLor
{
    /// <summary>
    /// A frag marker of the battle rank window.
    /// </summary>
    public interface IItemFrag : IUIItem
    {
        void On(bool value);
    }
}
