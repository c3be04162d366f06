/*
 * Describes one configured effect, meaning which effect id to play and where, and hands every play
 * call to the effects service registered under StaticType.Effects. Points are the spawn anchors.
 * Init must run before the parameter-based Play so that an empty list gets the owner's transform
 * as its one anchor.
 */
using System;
using System.Collections.Generic;
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class EffectSetting
	{
		[SerializeField] private string name = String.Empty;
		[SerializeField] [EffectSelector] private int id = -1;
		[SerializeField] private EffectTarget target = EffectTarget.Shot;
		[SerializeField] private List<Transform> points;
		[SerializeField] private bool setParent;

		public EffectSetting() { }

		public EffectSetting(EffectTarget target, int id, Transform[] points)
		{
			this.target = target;
			this.id = id;
			// Copies the passed array into a new list, so later changes to the array do not change
			// the anchors.
			this.points = new List<Transform>(points);
		}

		public List<Transform> Points
		{
			get
			{
				return points;
			}
		}

		public EffectTarget Target { get { return target; } }

		public void Init(Transform transform)
		{
			// A configured, non-empty list is left as it is; only a missing or empty list gets the
			// owner transform.
			if (points == null || points.Count == 0)
			{
				if (points == null) points = new List<Transform>();
				points.Add(transform);
			}
		}

		public Transform Play(Vector3 point, Quaternion rotation)
		{
			return StaticType.Effects.Instance<IEffects>().Play(id, point, rotation);
		}

		public void SetEfect(int effectId)
		{
			id = effectId;
		}

		public void Play(params object[] parameters)
		{
			// A Transform among the parameters overrides the anchors and plays the effect once on
			// it; otherwise one instance plays per anchor, so three points give three instances.
			Transform parent = parameters.Get<Transform>(0);
			if (parent != null)
			{
				StaticType.Effects.Instance<IEffects>().Play(id, parent, this.setParent);
			}
			else
			{
				for (int i = 0; i < points.Count; i++)
				{
					StaticType.Effects.Instance<IEffects>().Play(id, points[i], this.setParent);
				}
			}
		}
	}
}
