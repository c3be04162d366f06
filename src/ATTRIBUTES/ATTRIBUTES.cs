/*
 * Declares three PropertyAttribute markers that hold no data; tagging a serialized field lets a
 * property drawer pick it out.
 */
using UnityEngine;

namespace CyreLor.ATTRIBUTES
{
    public class ShopItemSelector : PropertyAttribute
    {

    }
    public class MapSelector : PropertyAttribute
    {
        public MapSelector()
        {
        }
    }
    public class EffectSelector : PropertyAttribute
    {
        public EffectSelector()
        {
        }
    }
}
