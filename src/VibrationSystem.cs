/*
 * Gets Android's vibrator service through the current Unity activity when the field is
 * initialised, and passes Vibrate calls to it. On other platforms the field is null and both
 * overloads do nothing.
 */
using UnityEngine;

namespace CyreLor
{

	public class VibrationSystem : StaticBehaviour, IVibrationSystem
	{
		readonly AndroidJavaObject vibrator =
			Application.platform == RuntimePlatform.Android ?
			new AndroidJavaClass("com.unity3d.player.UnityPlayer")
			.GetStatic<AndroidJavaObject>("currentActivity")
			.Call<AndroidJavaObject>("getSystemService", "vibrator") :
			null;




		public override StaticType StaticType { get { return StaticType.VibrationSystem; } }

		void Start()
		{

		}

		//Vibrate for a period of time.
		public void Vibrate(long milliseconds)
		{
			if (vibrator != null)
			{
				vibrator.Call("vibrate", milliseconds);
			}
		}

		//Vibrate with a pattern
		public void Vibrate(long[] pattern, int repeat)
		{
			if (vibrator != null)
			{
				vibrator.Call("vibrate", pattern, repeat);
			}
		}
	}
}
