/*
 * Holds one member row: player id, nick, score, place, and flags for the local player and for a
 * dead member. Serialize and Deserealize use matching keys, so a dictionary written by one can be
 * read back by the other. Both call the base first.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataMember: Data {
        public DataMember(string id, IReference reference): base(id, reference) { }
        public DataMember(Dictionary<string, object> data): base(data) { }

        public long Place { get; set; }
        public string PlayerId { get; set; }
        public string Nick { get; set; }
        public override double Score { get; set; }
        public bool IsMe { get; set; }      
        public bool IsDead { get; set; }

        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            PlayerId = data.Extract<string>("id");
            Nick = data.Extract<string>("nick");
            Score = data.Extract<double>("score");
            IsMe = data.Extract<bool>("isMe");
            // Place is read as a long, matching the long that Serialize writes.
            Place = data.Extract<long>("place");
            IsDead = data.Extract<bool>("isDead");
        }
        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["id"] = PlayerId;
            dictionary["nick"] = Nick;
            dictionary["score"] = Score;
            dictionary["isMe"] = IsMe;
            dictionary["place"] = Place;
            dictionary["isDead"] = IsDead;
            return dictionary;
        }
    }
}
