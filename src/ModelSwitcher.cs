/*
 * Loads model prefabs from Resources and instantiates them under root in response to messages. It
 * subscribes to senders, the UI by default in Start. When a received message equals the configured
 * Message, SetModel takes an IWeaponEntity from the first parameter, loads its prefab and clones
 * it. The clone, or null on failure, is broadcast as ModelInstantiated to subscribers such as a
 * child IK controller. With HeroChase it also preloads every prefab under modelsPath at Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyreLor
{
    public class ModelSwitcher : MonoBehaviour, ISubscriber, ISender
    {      
        [SerializeField] private Message message = Message.None;
        [SerializeField] private string modelsPath = "Models/Units/";
        [SerializeField] protected Transform root;

        protected Model[] models;

        private List<ISender> senders;

        private IPrefabEntity currentEntity;

        private List<ISubscriber> subscribers;

        public string Path
        {
            get { return modelsPath; }
            set { modelsPath = value; }
        }

        public Transform Root
        {
            get { return root; }
            set { root = value; }
        }

        public Message Message
        {
            get { return message; }
            set { message = value; }
        }

        public void SetSender(ISender sender)
        {
            // Senders are remembered so OnEnable and OnDestroy can attach to or detach from them
            // again.
            if (senders == null)
            {
                senders = new List<ISender>();
            }

            if (senders.Contains(sender)) return;

            senders.Add(sender);

            sender.AddSubscriber(this);
        }

        public string Description
        {
            get { return "[ModelSwitcher] " + name; }
            set { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SignIn:
                case Message.SetPage:

                    // SignIn, and SetPage with page Base, reactivate the object; since this runs
                    // before Check, it happens whatever Message is configured.
                    if (parameters.Get<Page>(0) == Page.Base) gameObject.SetActive(true);
                    break;
            }

            if (!Check(message, parameters)) return;
            
            Event(Message.ModelInstantiated, SetModel(parameters));
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
                return;

            if (Subscribers.Contains(subscriber))
                return;

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        protected virtual bool Check(Message message, object[] parameters)
        {
            // Default filter; subclasses can override it to accept other messages or inspect
            // parameters.
            if (message != Message) return false;

            return true;
        }

        protected virtual Model SetModel(params object[] parameters)
        {
            // Falls back to this transform so clones always get a parent.
            if (root == null)
                root = transform;

            IWeaponEntity entity = parameters.Get<IWeaponEntity>(0);

            if (entity == null)
            {
                return null;
            }

			// Goes through the entity overload to resolve a prefab, then through the Model
			// overload to clone it; ItemModelSwitcher overrides that last step.
			return InstantiateModel(entity);
        }

	    protected virtual Model InstantiateModel(IWeaponEntity entity)
	    {
		    // Resources path "<modelsPath>/<Slot>/<PrefabBase>"; a trailing slash on modelsPath is
		    // trimmed, giving "Models/Units/Slot/Base".
		    string path = string.Format("{0}/{1}/{2}", modelsPath.TrimEnd('/'), entity.Slot, entity.PrefabBase);
		    Model model = Resources.Load<Model>(path);

		    if (model == null)
		    {
			    Debug.LogErrorFormat("Model '{0}' is not found!", path);
			    return null;
		    }

		    return InstantiateModel(model);
	    }

	    protected virtual void InstantiateModels()
        {
            // Preloads once; a non-null models array marks it done.
            if (models != null) return;

            // Every Model under the folder is cloned; for example, 3 prefabs give 3 clones under
            // root, kept in load order.
            Model[] mods = Resources.LoadAll<Model>(modelsPath);

            Debug.Log(name + " models is null, load from " + mods.Length, this);

            models = new Model[mods.Length];
            for (int i = 0; i < mods.Length; i++)
            {
                models[i] = InstantiateModel(mods[i]);
            }
        }

        protected virtual Model InstantiateModel(Model model)
        {
            Model clone = (Model)Instantiate(model);
            // With worldPositionStays false, the clone keeps the prefab's local position, rotation
            // and scale relative to root.
            clone.transform.SetParent(root, false);

            return clone;
        }

        protected virtual void Start()
        {
            if (message == Message.HeroChase)
            {
                InstantiateModels();

                // Away from the Base page, the preloaded hero models are hidden by deactivating
                // this object until a SignIn or SetPage for Base arrives.
                if (ExtensionsBase.Instance<IUI>(StaticType.UI).CurrentPage != Page.Base) gameObject.SetActive(false);
            }

            if (GetComponentInChildren<IIKController>() != null)
            {
                AddSubscriber(GetComponentInChildren<IIKController>());
            } 

            SetSender(ExtensionsBase.Instance(StaticType.UI));
        }

        private void OnEnable()
        {
            // Before Start has registered any sender, senders is null; on later enables, each
            // known sender is asked to add this again.
            if (senders == null) return;

            for (int i = 0; i < senders.Count; i++)
            {
                senders[i].AddSubscriber(this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (senders == null) return;

            for (int i = 0; i < senders.Count; i++)
            {
                if (senders[i] == null) continue;
                senders[i].RemoveSubscriber(this);
            }
        }
    }
}
