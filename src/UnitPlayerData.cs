/*
 * Serves the player's data from a unit's own components. Weapon reads the id of the weapon held
 * through the unit controller's switcher, and Suicide deals damage equal to the current hit
 * points. SaveInstance and DeleteInstance put this object into the global PlayerData slot of
 * StaticContainer or clear that slot. Subscribers receive each Event in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The data of the player on this unit: the id of the weapon in its hands, and a suicide that
    /// takes all of its hit points.
    /// </summary>
    public class UnitPlayerData : MonoBehaviour, IPlayerData
    {
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// The current weapon behaviour is taken as a component, and the id comes from the
        /// inventory item on that same object.
        /// </summary>
        public int Weapon => ((Component)GetComponent<IUnitController>().WeaponSwitcher.CurrentWeapon).GetComponent<IInventoryItem>().Id;

        public void Suicide()
        {
            var hitPoints = GetComponent<HitPointsSystem>();
            // The damage equals the current hit points, so one call brings them to zero; the
            // unit's own ViewID is given as the source, and ColliderType.None as the part hit.
            hitPoints.Damage(hitPoints.ViewID, (int)ColliderType.None, hitPoints.HitPoints.current);
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.PlayerData;

        public void SaveInstance()
        {
            // This replaces whatever was registered under PlayerData before; StaticContainer.Get
            // then returns this unit.
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            // After this, StaticContainer.Get for PlayerData returns null until some unit saves
            // itself again.
            StaticContainer.Set(StaticType, null);
        }

        public string Description
        {
            get => "[UnitPlayerData] " + name;
            set => name = value;
        }

        public List<ISubscriber> Subscribers => subscribers;

        public void AddSubscriber(ISubscriber subscriber)
        {
            // A null subscriber or one already in the list is ignored, so each subscriber gets
            // every event once.
            if (subscriber == null || subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
        }
    }
}
