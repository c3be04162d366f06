/*
 * Names two random bonus kinds, with implicit values GoldBox 0 and Earning 1.
 */
namespace CyreLor
{
    public enum RandomBonusType
    {
        GoldBox,
        Earning
    }
}
