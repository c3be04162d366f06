namespace CyreLor
{
    /// <summary>
    /// The shooter's player profile: credits, experience, loadout slots and the items in them.
    /// </summary>
    public interface IProfile : IStatic
    {
        int Credits { get; set; }

        /// <summary>
        /// Number of stack slots.
        /// </summary>
        int Slots { get; }

        void AddExpa(int delta);

        int GetWeaponIdInSlot(WeaponSlot slot);

        int GetItemIdInSlot(CustomizeType type);

        void SetItemIdToSlot(CustomizeType type, int id);

        /// <summary>
        /// Whether any slot holds the item.
        /// </summary>
        bool ItemUsed(int itemID);
    }
}
