using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The weapon loadout stack: saved base slots and the in-battle order.
    /// </summary>
    public interface IStackController : IStatic
    {
        /// <summary>
        /// The saved slots; weapon id -1 marks an empty one.
        /// </summary>
        List<StackItem> StackBase { get; }

        /// <summary>
        /// Slot of the weapon, or -1.
        /// </summary>
        int GetSlotID(int weaponID);

        /// <summary>
        /// Weapon in the slot, or -1.
        /// </summary>
        int GetWeaponID(int slotID);

        /// <summary>
        /// The base slots up to the first empty one.
        /// </summary>
        List<StackItem> NormaliseStack();
    }
}
