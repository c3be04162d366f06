/*
 * Serializable display data for a quest: name, description and icon strings, each defaulting to
 * empty and exposed read-only.
 */
using UnityEngine;

namespace CyreLor.QUESTS
{
    [System.Serializable]
    public class QuestView
    {
        [SerializeField] private string name = string.Empty;
        [SerializeField] private string description = string.Empty;
        [SerializeField] private string icon = string.Empty;

        public string Name => name;
        public string Description => description;
        public string Icon => icon;
    }
}
