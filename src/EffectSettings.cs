/*
 * Component that maps each EffectTarget to an EffectSetting and plays effects on request, either
 * through the EffectRequest message or through direct calls. The map is built lazily on first
 * access from the serialized array, and that is also when each setting is initialised with this
 * object's transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class EffectSettings : MonoBehaviour, IEffectSettings
	{
		[SerializeField] private EffectSetting[] settings;

		private Dictionary<EffectTarget, EffectSetting> dictionary;
		public Dictionary<EffectTarget, EffectSetting> Dictionary
		{
			get
			{
				if (dictionary == null)
				{
					dictionary = new Dictionary<EffectTarget, EffectSetting>();

					if (settings != null)
					{
						for (int i = 0; i < settings.Length; i++)
						{
							// If two entries share a target, the later one wins the map, but both
							// are initialised.
							dictionary[settings[i].Target] = settings[i];
							settings[i].Init(transform);
						}
					}
				}
				return dictionary;
			}
		}

		public string Description
		{
			get
			{
				return "[EffectSettings] " + name;
			}

			set
			{
				name = value;
			}
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			if (message != Message.EffectRequest) return;
			EffectSetting setting = null;
			// The EffectTarget in the parameters picks the setting, and the whole parameter array
			// is passed on, so a Transform in it can set where the effect plays.
			if (!Dictionary.TryGetValue(parameters.Get<EffectTarget>(0), out setting)) return;
			setting.Play(parameters);
		}

		public void SetEffect(EffectTarget target, int effectId, Transform[] points)
		{
			// Replaces any entry for the target. The new setting skips Init, so with no points it
			// plays only when a Transform parameter is given.
			Dictionary[target] = new EffectSetting(target, effectId, points);
		}

		public Transform Play(EffectTarget target, Vector3 point, Quaternion rotation)
		{
			EffectSetting setting = null;
			if (Dictionary.TryGetValue(target, out setting)) return setting.Play(point, rotation);
			return null;
		}

		public void SetEffect(EffectTarget target, int effectId)
		{
			EffectSetting setting = null;
			if (Dictionary.TryGetValue(target, out setting))
			{
				setting.SetEfect(effectId);
			}
		}
	}
}
