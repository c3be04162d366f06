/*
 * Serializable sound resource holding a mixer, a clip path under Sounds and a time value. The clip
 * is loaded lazily through the ResourcesLoader service and then cached.
 */
using System;
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class SFXEffect : Resource
	{
		[SerializeField]
		SoundMixer mixer;

		[SerializeField]
		string path = string.Empty;

		[SerializeField]
		float time;

		AudioClip clip;

		public float Time => time;

		public AudioClip Clip
		{
			get
			{
				// A failed load leaves clip null, so every later access retries the load and logs
				// the warning again.
				if (clip == null)
				{
					clip = ExtensionsBase.Instance<IResourcesLoader>(StaticType.ResourcesLoader).Load<AudioClip>("Sounds/" + path);
					if (clip == null)
					{
						Debug.LogWarningFormat("Clip {0} did not found!", path);
					}
				}

				return clip;
			}
		}

		public SoundMixer Mixer => mixer;

		/// <summary>
		/// Returns the base Resource path unchanged, not the clip path field.
		/// </summary>
		public override string Path => base.Path;
	}
}
