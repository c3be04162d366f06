/*
 * Holds an integer save value in memory and copies it to or from PlayerPrefs under KeyString.
 */
using UnityEngine;

namespace CyreLor
{
	public class SaveInt : SaveParameter
	{
		private int value;

		public SaveInt (SaveKey key, int value)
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
			// The unboxing cast throws InvalidCastException for anything but a boxed int, such as
			// a boxed long.
			this.value = (int) value;
		}

		public override void SaveToSystem()
		{
			PlayerPrefs.SetInt(KeyString, (int)this.Value);
		}

		public override void LoadFromSystem()
		{
			// A missing key keeps the current value, because that value is passed as the default.
			this.Value = PlayerPrefs.GetInt(KeyString, (int)this.Value);
		}
	}
}
