/*
 * Holds save data for nested departments, rooms and workplaces, each a Data item kept in a
 * DataCollection subclass. Every collection names its ReferenceType and supplies two factories:
 * one rebuilds an item from a saved dictionary, the other creates a fresh item for a reference. A
 * department owns a room collection and a room owns a workplace collection. These are loaded from
 * the "rooms" and "workplaces" keys and written back under the same keys, so Serialize produces
 * nested dictionaries. Workplaces add a grade and rooms add a bought flag.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataDepartments : DataCollection
    {
        public DataDepartments()
        {

        }

        protected override ReferenceType ReferenceType => ReferenceType.Department;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataDepartment(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // New items are numbered by collection size: with three items already present, the
            // next id is "3".
            return new DataDepartment(Items.Count.ToString(), reference);
        }
    }

    public class DataWorkplaces : DataCollection
    {
        public DataWorkplaces()
        {
        }

        protected override ReferenceType ReferenceType => ReferenceType.Workplace;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataWorkplace(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataWorkplace(Items.Count.ToString(), reference);
        }
    }

    public class DataWorkplace : Data
    {
        private long grade = 0;

        public DataWorkplace(Dictionary<string, object> dictionary)
            : base(dictionary)
        {
            // Read from the "grade" key that Serialize writes.
            Grade = dictionary.Extract<long>("grade");

        }

        public DataWorkplace(string id, IReference reference)
            : base(id, reference)
        {
        }

        public long Grade { get => grade; set => grade = value; }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["grade"] = Grade;

            return data;
        }

    }

    public class DataRooms : DataCollection
    {
        public DataRooms()
        {

        }

        protected override ReferenceType ReferenceType => ReferenceType.Room;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataRoom(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataRoom(Items.Count.ToString(), reference);
        }
    }

    public class DataRoom : Data
    {
        private bool bought;
        private DataWorkplaces workplaces;

        public DataRoom(Dictionary<string, object> dictionary)
            : base(dictionary)
        {
            // The workplace collection is created before Load fills it from the "workplaces" entry
            // of the same dictionary.
            Workplaces = new DataWorkplaces();
            Workplaces.Load("workplaces", dictionary);

            bought = dictionary.Extract<bool>("bought");
        }

        public DataRoom(string id, IReference reference)
            : base(id, reference)
        {
            // Fresh rooms start with an empty workplace collection, so Serialize always has one to
            // write.
            Workplaces = new DataWorkplaces();
        }

        public bool Bought { get => bought; set => bought = value; }
        public DataWorkplaces Workplaces
        {
            get => workplaces;
            set => workplaces = value;
        }

        /// <summary>
        /// Resolved on every access through the shared references container, by looking up this
        /// room's ReferenceId among the room references.
        /// </summary>
        public ReferenceRoom Reference => ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer).GetRefs<ReferenceRooms>(ReferenceType.Room).GetRef<ReferenceRoom>(ReferenceId);

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            // Stored under the "workplaces" key that the dictionary constructor loads from.
            data["workplaces"] = Workplaces.Serialize();
            data["bought"] = Bought;

            return data;
        }
    }


    public class DataDepartment : Data
    {
        private DataRooms rooms;

        public DataDepartment(Dictionary<string, object> dictionary)
            : base(dictionary)
        {
            Rooms = new DataRooms();
            // Rooms are loaded from the "rooms" entry, which Serialize writes with
            // Rooms.Serialize().
            Rooms.Load("rooms", dictionary);
        }

        public DataDepartment(string id, IReference reference)
            : base(id, reference)
        {
            Rooms = new DataRooms();
        }

        public DataRooms Rooms
        {
            get => rooms;
            set => rooms = value;
        }

        /// <summary>
        /// Looked up afresh on each access, by ReferenceId, among the department references.
        /// </summary>
        public ReferenceDepartment Reference => ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer).GetRefs<ReferenceDepartments>(ReferenceType.Department).GetRef<ReferenceDepartment>(ReferenceId);

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["rooms"] = Rooms.Serialize();

            return data;
        }
    }

    /// <summary>
    /// Carries only the base data and can only be built from a saved dictionary.
    /// </summary>
    [System.Serializable]
    public class DataWorker : Data
    {
        public DataWorker(Dictionary<string, object> dictionary)
            : base(dictionary)
        {
        }
    }
}
