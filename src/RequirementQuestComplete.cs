/*
 * Requirement met once a quest's stored level passes a set level. The quest data is looked up by
 * questId among the Quests references. Text shows progress as the quest amount over the amount
 * required at that level, and falls back to the translated label when no data is found. questId,
 * level and label round-trip through Serialize and Deserealize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [Serializable]
    public class RequirementQuestComplete : Requirement {
        [SerializeField]
        private string questId;

        [SerializeField]
        private long level;

        [SerializeField]
        private string label;
        
        private DataQuest dataQuest;
        
        public RequirementQuestComplete( Dictionary<string, object> dictionary ) : base(dictionary) {
        }

        public override string Description {
            get {
                if ( DataQuest == null ) {
                    return string.Empty;
                }
                return DataQuest.Reference.Name.Translate();
            }
        }

        public override string RequirementType {
            get {
                return "requirement.quest";
            }
        }

        /// <summary>
        /// A null result is not cached, so the lookup runs again on every read until it finds the
        /// quest.
        /// </summary>
        public DataQuest DataQuest {
            get {
                if ( dataQuest == null ) {
                    dataQuest = ExtensionsBase.GetData<DataQuest>(ReferenceType.Quests, questId);
                }
                return dataQuest;
            }
        }

        public override string Text( IPayer payer ) {
            if ( DataQuest == null ) {
                return label.Translate();
            }
            if ( DataQuest.Reference == null ) {
                return label.Translate();
            }

            // With a quest amount of 3 and a required amount of 10 at level, the text is "3/10".
            return DataQuest.Amount + "/" + DataQuest.Reference.Grades.ItemsByLevel[level].Amount;
        }

        /// <summary>
        /// An empty questId counts as met, but missing quest data does not. The comparison is
        /// strict: with level 2, a quest at level 3 passes and one at level 2 fails.
        /// </summary>
        public override bool Check( IPayer payer ) {
            if ( questId.IsNullOrEmpty() ) {
                return true;
            }

            if ( DataQuest == null ) {
                return false;
            }

            return DataQuest.Level > level;
        }

        /// <summary>
        /// Reports 1 whenever the quest cannot be evaluated: no id, no data, or no reference.
        /// </summary>
        public override double Percent(IPayer payer) {
            if ( questId.IsNullOrEmpty() ) {
                return 1;
            }
            
            if ( DataQuest == null ) {
                return 1;
            }

            if ( DataQuest.Reference == null ) {
                return 1;
            }
            return DataQuest.Amount / DataQuest.Reference.Grades.ItemsByLevel[level].Amount;
        }
        
        #region ISerializable

        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["questId"] = questId;
            dictionary["level"]   = level;
            dictionary["label"]   = label;
            return dictionary;
        }

        /// <summary>
        /// Reads the same three keys that Serialize writes, after the base fields.
        /// </summary>
        public override void Deserealize( Dictionary<string, object> dictionary ) {
            base.Deserealize(dictionary);
            questId = dictionary.Extract<string>("questId");
            level   = dictionary.Extract<long>("level");
            label   = dictionary.Extract<string>("label");
        }
        
        #endregion
    }
}
