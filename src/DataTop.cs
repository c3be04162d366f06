/*
 * Holds a leaderboard entry: whether the player has entered, the member list, and a score mirrored
 * from the reference's score data. Both constructors create the member list and forward its
 * collection changes to Send. They also subscribe to the score data, so each change there copies
 * its Score here and sends.
 */
namespace CyreLor {

    using UnityEngine;
    using System.Collections.Generic;

    public class DataTop: Data {

        public DataTop(string id, IReference reference): base(id, reference) {
            Members = new DataMembers();
            Members.OnChangedCollection += Send;
            ReferenceTop top = Reference;
			Data dataScore = top.DataScore;
			dataScore.OnChangedItem += this.OnChange;
		}

        public DataTop(Dictionary<string, object> data): base(data) {
            Members = new DataMembers();
            Members.OnChangedCollection += Send;
            Entered = data.Extract<bool>("entered");
            ReferenceTop top = Reference;
			Data dataScore = top.DataScore;
			dataScore.OnChangedItem += this.OnChange;
		}

        public bool Entered { get; set; }
        public long Place {
            get {
                // Place is -1 when there is no member list or no member flagged as the local
                // player. Otherwise it is that member's place.
                if(Members == null) {
                    return -1;
                }
                if(Members.Me == null) {
                    return -1;
                }
                return Members.Me.Place;
            }
        }
        public DataMembers Members { get; set; }

        public ReferenceTop Reference {
            get { return (ReferenceTop)base.Reference; }
        }
        public override double Score { get; set; }

        public void Enter() {
            Entered = true;
            Send();
        }

        private void OnChange() {
            ReferenceTop top = Reference;
			Data dataScore = top.DataScore;
			Score = dataScore.Score;
            Send();
        }
        /// <summary>
        /// Only Entered is added on top of the base data. Members and score are not written.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["entered"] = Entered;
            return dictionary;
        }
    }
}
