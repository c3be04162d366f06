/*
 * Holds the quest definitions and a diary of quest ids, and turns the diary's available, current
 * and completed id lists into quest objects. Ids are resolved through a dictionary built lazily
 * from the quest array, and any id with no matching quest is left out of the results. The
 * controller registers itself in the static container in Awake and clears that slot when
 * destroyed. It also acts as a message sender and subscriber, but its Reaction takes no action on
 * any message.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.QUESTS
{
    public class QuestsController : MonoBehaviour, IQuestsController
     {
        [SerializeField] private Quest[] quests;
        [SerializeField] private Diary diary;

        private Diary Diary
        {
            get
            {
                // Creates an empty diary when none was serialized, so the id lists can always be
                // used.
                if (diary == null)
                {
                    diary = new Diary();
                }
                return diary;
            }
        }

        private Dictionary<int, IQuest> questsDictionary;

        private Dictionary<int, IQuest> QuestsDictionary
        {
            get
            {
                if (questsDictionary == null)
                {
                    // Built on the first lookup and cached for every later call.
                    questsDictionary = Quests.ToDicrionary();
                }
                return questsDictionary;
            }
        }


        public IQuest[] Quests => quests;

        #region ISubscriber
        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null) subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // A null subscriber is logged and rejected, so Event never calls Reaction on null.
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }
            if (Subscribers.Contains(subscriber)) return;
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

        public string Description
        {
            get => "[QuestsController] " + name;
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Destroy: break;
                case Message.PickedUp: break;
                case Message.Use: break;
                case Message.FoundObject: break;
                case Message.Timer: break;
            }
        }
        #endregion

        #region IStatic
        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.QuestsController;

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        private void Awake()
        {
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            // Also unsubscribes from the UI instance fetched from the static container.
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }

        /// <summary>
        /// Toggles whether the id is in the diary's current list, adding it to the available list
        /// first if needed.
        /// </summary>
        public void Swith(int id)
        {
            Diary.Switch(id);
        }

        public void Complete(int id)
        {
            Diary.Complete(id);
        }

        public List<IQuest> GetAvailable()
        {
            return GetListQuestsByIds(Diary.Available);
        }

        public List<IQuest> GetCurrent()
        {
            return GetListQuestsByIds(Diary.Current);
        }

        public List<IQuest> GetCompleted()
        {
            return GetListQuestsByIds(Diary.Completed);
        }

        private List<IQuest> GetListQuestsByIds(List<int> ids)
        {
            List<IQuest> quests = new List<IQuest>();
            for (int i = 0; i < ids.Count; i++)
            {
                IQuest quest = null;
                // Unknown ids are skipped, so the result can be shorter than ids; for example, ids
                // {1, 99} with only quest 1 defined yield one quest.
                if (!QuestsDictionary.TryGetValue(ids[i], out quest)) continue;
                quests.Add(quest);
            }
            return quests;
        }
    }
}
