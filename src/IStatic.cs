namespace CyreLor
{
    /// <summary>
    /// A global service kept in StaticContainer under its StaticType. It both sends and receives
    /// messages.
    /// </summary>
    public interface IStatic : ISender, ISubscriber
    {
        /// <summary>
        /// An empty instance counts as absent for ExtensionsBase.Exists.
        /// </summary>
        bool IsEmpty { get; }

        StaticType StaticType { get; }

        void SaveInstance();

        void DeleteInstance();
    }
}
