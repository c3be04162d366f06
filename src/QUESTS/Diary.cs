/*
 * A serializable record of quest ids kept in three lists: available, current and completed. Each
 * list is created on first access if it is missing. Complete moves an id into the completed list,
 * and Switch makes sure the id is available and then toggles its presence in the current list.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor.QUESTS
{
    [System.Serializable]
    public class Diary : IDiary
    {
        [SerializeField] private List<int> quests;
        [SerializeField] private List<int> current;
        [SerializeField] private List<int> completed;

        public List<int> Available
        {
            get
            {
                if (quests == null) quests = new List<int>();
                return quests;
            }
        }

        public List<int> Current
        {
            get
            {
                if (current == null) current = new List<int>();
                return current;
            }
        }

        public List<int> Completed
        {
            get
            {
                if (completed == null) completed = new List<int>();
                return completed;
            }
        }

        public void Complete(int id)
        {
            Available.Remove(id);
            Current.Remove(id);
            Completed.Add(id);
        }

        public void Switch(int id)
        {
            // For an id not yet known, the first Switch adds it to both lists, and a second Switch
            // removes it from current while leaving it available.
            if (!Available.Contains(id))
            {
                Available.Add(id);
            }
            if (!Current.Contains(id))
            {
                Current.Add(id);
            }
            else
            {
                Current.Remove(id);
            }
        }
    }
}
