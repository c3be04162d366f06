using System;
using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// One device-stored value under a SaveKey. SetDepth chains parameters: every parameter above
	/// the last adds its key and its own value to the storage key, and the last one holds the
	/// stored value. So SaveInt(ItemShop, 5) with depth SaveInt(Status, 2) stores the status under
	/// "ItemShop_5_Status", and Value, Save and Load work on that last parameter from any link.
	/// </summary>
	[Serializable]
	public abstract class SaveParameter
	{
		[SerializeField]
		protected SaveKey key;

		[NonSerialized]
		private SaveParameter depth;

		[NonSerialized]
		private SaveParameter parent;

		public SaveKey Key => key;

		/// <summary>
		/// The storage key of the chain's last parameter.
		/// </summary>
		public string KeyString
		{
			get
			{
				if (depth != null)
				{
					return depth.KeyString;
				}

				return Prefix + key.ToString();
			}
		}

		private string Prefix
		{
			get
			{
				if (parent == null)
				{
					return string.Empty;
				}

				return parent.Prefix + parent.key.ToString() + "_" + parent.Get() + "_";
			}
		}

		/// <summary>
		/// The value of the chain's last parameter.
		/// </summary>
		public object Value
		{
			get
			{
				if (depth != null)
				{
					return depth.Value;
				}

				return Get();
			}
			set
			{
				if (depth != null)
				{
					depth.Value = value;
					return;
				}

				Set(value);
			}
		}

		/// <summary>
		/// Adds the parameter at the end of the chain.
		/// </summary>
		public void SetDepth(SaveParameter parameter)
		{
			if (depth != null)
			{
				depth.SetDepth(parameter);
				return;
			}

			depth = parameter;
			parameter.parent = this;
		}

		public void Save()
		{
			SaveToSystem();
		}

		/// <summary>
		/// A key that was never stored gives the default back.
		/// </summary>
		public T Load<T>(T defaultValue)
		{
			Value = defaultValue;
			LoadFromSystem();
			return (T)Value;
		}

		public abstract object Get();

		public abstract void Set(object value);

		public abstract void SaveToSystem();

		public abstract void LoadFromSystem();
	}
}
