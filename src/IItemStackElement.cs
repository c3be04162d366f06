namespace CyreLor
{
    /// <summary>
    /// A weapon of the battle stack in the UI; On highlights the one in hand.
    /// </summary>
    public interface IItemStackElement : IUIItem
    {
        void On(bool value);
    }
}
