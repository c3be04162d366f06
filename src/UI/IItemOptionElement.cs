namespace CyreLor.UI
{
    /// <summary>
    /// The input of an option row: slider, dropdown, toggle or text box.
    /// </summary>
    public interface IItemOptionElement : IUIItem
    {
        float GetValue();

        void SetValue(float value);
    }
}
