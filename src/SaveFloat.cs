/*
 * Holds a float and moves it to and from PlayerPrefs under KeyString.
 */
using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// Float value bound to a SaveKey and stored through PlayerPrefs.
	/// </summary>
	public class SaveFloat : SaveParameter
	{
		private float value;

		public SaveFloat (SaveKey key, float value)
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
			// The unboxing cast only accepts a boxed float, so an int or double throws.
			this.value = (float) value;
		}

		public override void SaveToSystem()
		{
			PlayerPrefs.SetFloat(KeyString, (float)this.Value);
		}

		public override void LoadFromSystem()
		{
			// The current value is the fallback, so Load's default survives a key that was never
			// stored.
			this.Value = PlayerPrefs.GetFloat(KeyString, (float)this.Value);
		}
	}
}
