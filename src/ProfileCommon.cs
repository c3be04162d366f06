/*
 * Adds a departments collection to the base profile. The collection is created on demand, loaded
 * from the same dictionary under the key "departments", written back there by Serialize, and
 * exposed through GetDatas. Loading hooks OnChanged to the collection and to each department's
 * Rooms, then sends ProfileLoaded with the resources and the departments.
 */
using System.Collections.Generic;

namespace CyreLor
{

	public class ProfileCommon : ProfileBase
	{
		DataDepartments departments;

		public ProfileCommon() : base() { }

		public override string Description { get { return "[StaticPattern] " + name; } set { name = value; } }
		public override void Reaction(Message message, params object[] parameters)
		{
			base.Reaction(message, parameters);
			switch (message)
			{
				case Message.None: break;
			}
		}

		// Without a whole profile file the collections load one by one; the departments are one of them.
		protected override List<DataCollection> GetCollections()
		{
			// GetCollections and Deserealize both create departments on demand, so either one may
			// run first.
			if (departments == null)
			{
				departments = new DataDepartments();
			}
			List<DataCollection> list = base.GetCollections();
			list.Add(departments);
			return list;
		}

		public override T GetDatas<T>(ReferenceType type)
		{
			switch (type)
			{
				// The cast gives null if T doesn't match; any other type goes to the base.
				case ReferenceType.Department: return departments as T;
			}
			return base.GetDatas<T>(type);
		}

		public override void Deserealize(Dictionary<string, object> data)
		{
			base.Deserealize(data);

			if (departments == null)
			{
				departments = new DataDepartments();
			}

			departments.Load("departments", data);
			departments.OnChangedCollection += OnChanged;
			foreach (var department in departments.Items)
			{
				var d = (DataDepartment)department;
				d.Rooms.OnChangedCollection += OnChanged;
			}
			Event(Message.ProfileLoaded, GetDatas<DataResources>(ReferenceType.Resources), departments);
		}

		protected override void OnDestroy()
		{
			departments.OnChangedCollection -= OnChanged;
			base.OnDestroy();
		}

		public override Dictionary<string, object> Serialize()
		{
			var data = base.Serialize();
			// Needs departments to exist, which holds once GetCollections or Deserealize has run.
			data["departments"] = departments.Serialize();
			return data;
		}
	}
}
