/*
 * Holds a string and moves it to and from PlayerPrefs under KeyString.
 */
using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// String value bound to a SaveKey and stored through PlayerPrefs.
	/// </summary>
	public class SaveString : SaveParameter
	{
		private string value;

		public SaveString (SaveKey key, string value)
		{
			this.key = key;
			this.value = value;
		}
		public override object Get ()
		{
			return this.value;
		}

		public override void Set (object value)
		{
			// Null passes this cast, but any object that is not a string throws
			// InvalidCastException.
			this.value = (string) value;
		}

		public override void SaveToSystem()
		{
			PlayerPrefs.SetString(KeyString, (string)this.Value);
		}

		public override void LoadFromSystem()
		{
			// The current value is the fallback, so Load's default survives a key that was never
			// stored.
			this.Value = PlayerPrefs.GetString(KeyString, (string)this.Value);
		}
	}
}
