namespace CyreLor
{
    /// <summary>
    /// A UI item built from its prefab by ItemsFactory: it takes its parameters in Initialize and
    /// places itself by index in Move.
    /// </summary>
    public interface IUIItem
    {
        int ID { get; }

        UIItemType ItemType { get; }

        void Initialize(params object[] parameters);

        void Move(int index);

        void DestroySelf();
    }
}
