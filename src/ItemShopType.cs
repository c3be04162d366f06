namespace CyreLor
{
    /// <summary>
    /// Shop category of an item. Empty must stay 0: slot pickers accept type 0 as "no item".
    /// </summary>
    public enum ItemShopType
    {
        Empty,
        ItemPrimary,
        ItemSecondary,
        ItemGrenade,
        ItemTurret,
        ItemConsumable,
        ItemVest,
        ItemBags,
        ItemHelmet
    }
}
