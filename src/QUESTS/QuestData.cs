/*
 * Holds a quest type and its target strings as private serialized fields.
 */
using UnityEngine;


namespace CyreLor.QUESTS
{
    public class QuestData
    {
        [SerializeField] private QuestType type;
        [SerializeField] private string[] targets;
    }
}
