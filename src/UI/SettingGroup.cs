/*
 * Builds one group of option items on a settings screen and keeps them current. On SettingsInit it
 * keeps the option entities whose group matches its own type, keyed by option type, creates an
 * item for each under the container, and shows itself only if it is the Game group. OptionSet
 * pushes current values into the items, OptionRefresh clears change flags, and entering the
 * Settings page rebuilds the items. The other messages read the dictionaries that SettingsInit
 * fills, so it must come first. In play mode, Start registers with the UI instance and sends it
 * InitOptions.
 */
using CyreLor;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.UI
{
	public class SettingGroup : UIBase, ISettingGroup, ISender, ISubscriber
	{
		#region Variables

		/// <summary>
		/// Group this component represents; entities from SettingsInit are filtered by it, and Game
		/// is the group shown after building.
		/// </summary>
		[SerializeField] private OptionsGroupType type = OptionsGroupType.Empty;

		[SerializeField] private GameObject itemContainer;


		/// <summary>
		/// Entities of this group keyed by option type; the first entity seen for a type is kept
		/// and later duplicates are dropped.
		/// </summary>
		private Dictionary<OptionType, IOptionEntity> entityDictionary;

		/// <summary>
		/// One created item per option type; CreateOptionItems skips types already present, so
		/// ClearOptions must empty it before a rebuild.
		/// </summary>
		private Dictionary<OptionType, IItemOption> itemsDictionary;

		/// <summary>
		/// Set once items are built; later SettingsInit messages are then ignored.
		/// </summary>
		private bool itemsInited;

		private List<ISubscriber>subscribers = new List<ISubscriber>();

		#endregion

		#region Properties

		public OptionsGroupType Type
		{
			get => type;
			set => type = value;
		}

        public string Description
        {
			get {return "[SettingGroup] " + name;}
			set {}
        }


        public bool IsEmpty => false;

        #endregion

        public List<ISubscriber> Subscribers {get {
            if (subscribers == null) subscribers = new List<ISubscriber>();
            return subscribers;
        }}

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber gets one call per event.
            if (subscribers.Contains(subscriber)) return;
                subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
			{
				subscribers[i].Reaction(type, parameters);
			}
        }


        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                // A null entity list leaves itemsInited unset, so a later SettingsInit can still
                // build the items.
                case Message.SettingsInit: if (!itemsInited)
                    {
                        var entities = parameters.Get<List<IOptionEntity>>(0);
						if (entityDictionary == null) entityDictionary = new Dictionary<OptionType, IOptionEntity> ();
                        if (entities != null)
                        {
                            for (int i = 0; i < entities.Count; i++)
                            {
                                if (entities[i].GroupType == this.type)
                                {
                                    if (!entityDictionary.ContainsKey(entities[i].Type))
                                        entityDictionary.Add(entities[i].Type, entities[i]);
                                }
                            }
                            CreateOptionItems();
                            // The Game group is shown and every other group is hidden.
                            if (Type == OptionsGroupType.Game)
                            {
                                Show(true);
                            }
                            else
                            {
                                Show(false);
                            }
                        }

                    }
                    break;
                case Message.OptionSet: var optionType = parameters.Get<OptionsGroupType>(0);
                    
                    // Empty applies the values to this group whatever its type.
                    if (this.type == optionType || optionType == OptionsGroupType.Empty)
                    {
                        var dictionary = parameters.Get<Dictionary<OptionType, IOptionEntity>> (0);
                        IItemOption item = null;
                        foreach (var entity in dictionary.Values)
                        {
                            // Entities with no matching item are skipped.
                            if(itemsDictionary.TryGetValue(entity.Type, out item)){
                                item.SetOptionValue(entity.Value.current);
                            }
                        }
                    }
                    break;
                case Message.OptionRefresh:
                    // entityDictionary stays null until SettingsInit has run.
                    foreach (var entity in entityDictionary.Values)
                    {
                        entity.IsChanged = false;
                    }
                    break;
				// Re-entering Settings destroys the current items and creates them afresh from the
				// stored entities.
				case Message.SetPage: if(parameters.Get<Page>(0) == Page.Settings){
                        ClearOptions();
						CreateOptionItems();
					}
					break;
            }
        }
        
        private void ClearOptions()
        {
			if(itemsDictionary!=null){
				foreach(var item in itemsDictionary.Values){
					item.DestroySelf();
				}
				itemsDictionary.Clear();
			}
        }

        private void CreateOptionItems()
        {
            // Without a container nothing is built and itemsInited stays false.
            if (itemContainer != null)
            {
                // Order index passed to the item factory: 0 for the first entity enumerated, 1 for
                // the next, and so on.
                int position = 0;
				if (itemsDictionary == null) itemsDictionary = new Dictionary<OptionType, IItemOption>();
                foreach (var entity in entityDictionary.Values)
                {
                    if (itemsDictionary.ContainsKey(entity.Type)) continue;
                    // The cast requires every entity to be an OptionEntity; its ItemType performs
                    // the creation, using the entity's fields.
                    var option = (OptionEntity)entity;
                    itemsDictionary[entity.Type] = option.ItemType.Create<IItemOption>(itemContainer.transform, position, option.ID, option.Name, option.Icon, option.Title, option);
                    position++;
                }
                itemsInited = true;
            }

        }


        private void Start()
        {
			AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
			ExtensionsBase.AddSubscriber(StaticType.UI, this);
            // UIBase runs in edit mode, so the registration above happens there too; InitOptions
            // is sent only while playing.
            if (!Application.isPlaying) return;
            Event(Message.InitOptions, true);
        }

        private void OnDestroy() {
        	ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        public void Show(bool flag) => gameObject.SetActive(flag);


        /// <summary>
        /// Sends this group with SettingsGroupClick to its subscribers.
        /// </summary>
        public void Click() => Event(Message.SettingsGroupClick, this);
    }
}
