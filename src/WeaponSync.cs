/*
 * Shows the weapon for a given entity id at a fixed weapon point. It forwards attack effects and
 * sounds to the settings components that come with that weapon's model. Switching weapons swaps
 * the effect and sound subscribers: the old ones are removed, the new model is instantiated and
 * announced, and the new model's settings are looked up under the weapon point and subscribed.
 * Attack then broadcasts shot effect and sound requests to every current subscriber.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class WeaponSync : MonoBehaviour, IWeaponSync
    {
        [SerializeField] private WeaponPoint weaponPoint;

        #region ISubscriber

        public string Description
        {
            get => "[WeaponSync] " + name;
            set
            {
                name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null) subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        private List<ISubscriber> subscribers;
        private int currentWeapon = -1;
        private IEffectSettings effectSettings;
        private ISoundSettings soundSettings;

        #endregion

        #region ISender
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null is ignored, which lets SetWeaponId pass components that may be absent.
            if (subscriber == null) return;
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ModelInstantiated:
                    break;
            }
        }
        #endregion

        private void Start()
        {
        }

        public virtual void Attack()
        {
            Event(Message.EffectRequest, EffectTarget.Shot);
            Event(Message.SoundRequest, EffectTarget.Shot);
        }

        public virtual void SetWeaponId(int id)
        {
            // Repeating the current id does nothing, so the model is only rebuilt when the id
            // changes; currentWeapon starts at -1.
            if (currentWeapon == id) return;
            if(weaponPoint == null)
            {
                Debug.LogErrorFormat(this, "{0} has not point for weapon!", name);
                return;
            }
            // A failed lookup returns before currentWeapon changes, so the same id can be tried
            // again.
            IWeaponEntity weapon = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(id);
            if (weapon == null)
            {
                Debug.LogErrorFormat(this, "Entity id '{0}' was not found!", id);
                return;
            }
            // This runs on every switch, but AddSubscriber ignores the duplicate.
            AddSubscriber(GetComponent<IIKController>());
            currentWeapon = id;
            // The old settings are removed before the event, so they never receive the new
            // ModelInstantiated message.
            RemoveSubscriber(effectSettings);
            RemoveSubscriber(soundSettings);
            Event(Message.ModelInstantiated, weaponPoint.InstantiateModel(weapon));
            // Looked up after the model is created, so the settings components that come with the
            // new model under the weapon point can be found.
            effectSettings = weaponPoint.GetComponentInChildren<IEffectSettings>();
            soundSettings = weaponPoint.GetComponentInChildren<ISoundSettings>();
            AddSubscriber (effectSettings);
            AddSubscriber(soundSettings);
        }
    }
}
