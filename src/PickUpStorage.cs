/*
 * Store of pick-up settings. On Awake it registers itself in StaticContainer under PickUpStorage
 * and persists across scene loads, and OnDestroy unregisters it. When createSettings is on, Start
 * writes every inspector entry through the JSON parser. GetSettings serves cached entries by name
 * and loads missing ones from the parser.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
	
	public class PickUpStorage : MonoBehaviour, IPickUpStorage, IStatic
	{
		[SerializeField]
		private bool createSettings = true;

		[SerializeField]
		private List<PickUpSettings> settings;
		private Dictionary<string, PickUpSettings> Dictionary
		{
			get
			{
				if (dictionary == null)
				{
					dictionary = new Dictionary<string, PickUpSettings>();
				}
				return dictionary;
			}
		}

		private Dictionary<string, PickUpSettings> dictionary;

		#region Subscriber
		private List<ISubscriber> subscribers;

		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (subscriber == null)
			{
				Debug.LogErrorFormat("Subscriber is null! {0}", Description);
				return;
			}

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
		#endregion
		
		#region ID
		public string Description
		{
			get
			{
				return "[PickUpStorage] " + name;
			}

			set
			{
				name = value;
			}
		}
		#endregion

		#region Subscriber
		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				
			}
		}
		#endregion
		
		#region IStatic
		public bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		public StaticType StaticType
		{
			get
			{
				return StaticType.PickUpStorage;
			}
		}

		public void SaveInstance()
		{
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(StaticType, null);
		}
		#endregion

		
		private void Awake()
		{
			SaveInstance();
			// Called on a component, this keeps its whole GameObject alive across scene loads.
			DontDestroyOnLoad(this);
		}
		private void OnDestroy()
		{
			DeleteInstance();
			StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
		}


		private void Start()
		{
			if (createSettings)
			{
				for (int i = 0; i < settings.Count; i++)
				{
					// Each entry is saved under AssetBundleType.PickUps with its Name as the key,
					// so entries that share a name write to the same key.
					StaticType.JsonParcer.Instance<IJsonParcer>().SaveData(settings[i], AssetBundleType.PickUps, settings[i].Name);
				}
			}
		}
		
		public IPickUpSettings GetSettings(string name)
		{
			PickUpSettings set = null;
			// The inspector list never fills the dictionary, so the first request for any name
			// always goes to the JSON parser. The loaded entry is cached and also appended to the
			// settings list.
			if (!Dictionary.TryGetValue(name, out set))
			{
				set = StaticType.JsonParcer.Instance<IJsonParcer>().GetData<PickUpSettings>(AssetBundleType.PickUps, name);
				settings.Add(set);
				Dictionary[name] = set;
			}
			return set;
		}
	}
}
