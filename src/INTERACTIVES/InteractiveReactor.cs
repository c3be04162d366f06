/*
 * Reacts when an interactive object is used. On Start it finds the interactive behaviour on the
 * same object, registers with the interactive container and subscribes to that behaviour, so a Use
 * message carrying a player id reaches Use. Use sets an animator integer, withdraws the
 * interactive and this reactor from the container for one-time objects, and then reports the use
 * with this reactor's id and the player id. Subclasses override Use to extend or replace these
 * steps.
 */
using UnityEngine;
using CyreLor.UI;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveReactor : MonoBehaviour, IInteractiveReactor
    {
        public bool OneTime
        {
            get { return oneTime; }
            set { oneTime = value; }
        }

        [SerializeField] private int id;

        [SerializeField] private Animator animator;

        [SerializeField] private string parameter = "State";

        protected IInteractiveBehaviour interactive;

        [SerializeField] protected bool oneTime;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return "[InteractiveReactor] " + name; }
            set { name = value; }
        }

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Use:
                    Use(parameters.Get<int>(0));
                    break;
            }
        }

        private void Start()
        {
            // An interactive already assigned, for example by a subclass, is kept; otherwise it is
            // looked up on this GameObject.
            if (interactive == null) interactive = GetComponent<IInteractiveBehaviour>();
            ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).AddReactor(this);

            interactive.AddSubscriber(this);
        }

        public virtual void Use(int playerId)
        {
            if (animator != null) animator.SetInteger(parameter, 1);

            // One-time reactors remove their interactive and themselves before the use is
            // reported, so the object cannot be used again.
            if (oneTime)
            {
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer)
                    .RemoveInteractive(interactive);
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveReactor(this);
            }

            ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).UsedReactor(id, playerId);
        }
    }
}
