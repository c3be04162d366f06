namespace CyreLor
{
    /// <summary>
    /// The catalogue of shop items and weapons.
    /// </summary>
    public interface IEntitiesContainer : IStatic
    {
        IShopEntity[] ShopEntities { get; }

        IShopEntity GetShopEntityByID(int ID);

        IWeaponEntity GetWeaponByID(int ID);

        /// <summary>
        /// Id of the first weapon of the slot whose shop item is Selected, or -1.
        /// </summary>
        int GetDefaultWeaponInSlot(WeaponSlot slot);

        IShopEntity GetSelectedWeapon(ItemShopType type);
    }
}
