/*
 * Groups spawn points by team and can generate a grid of neutral spawn points over a rectangle.
 * Register and UnRegister keep per-team lists, which GetNear and GetPoint read. Init clears the
 * spawns root and places new Spawn objects with Team -1 on level, unobstructed ground between two
 * corner transforms. Gizmos outline the rectangle in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class RespawnController : StaticBehaviour, IRespawnController
	{
		[SerializeField] private Transform startCorner;
		[SerializeField] private Transform endCorner;
		[SerializeField] private Transform spawnsRoot;
		[SerializeField] private float step = 10;

		Dictionary<int, List<Spawn>> dictionary = new Dictionary<int, List<Spawn>>();

		public override StaticType StaticType { get { return StaticType.RespawnController; } }

		public void Register(Spawn spawn)
		{
			List<Spawn> spawns = null;
			// A team's list is made on its first spawn; UnRegister leaves emptied lists in place.
			if (!dictionary.TryGetValue(spawn.Team, out spawns))
			{
				spawns = new List<Spawn>();
				dictionary[spawn.Team] = spawns;
			}

			spawns.Add(spawn);
		}

		public void UnRegister(Spawn spawn)
		{
			List<Spawn> spawns = null;
			if (!dictionary.TryGetValue(spawn.Team, out spawns))
			{
				return;
			}

			spawns.Remove(spawn);
		}

		public void Init()
		{
			// Missing references are looked up under Root. A spawns root is created when none is
			// found, and the root is parented here in every case.
			if (startCorner == null) { startCorner = transform.Find("Root/StartCorner"); }
			if (endCorner == null) { endCorner = transform.Find("Root/EndCorner"); }
			if (spawnsRoot == null) { spawnsRoot = transform.Find("Root/Spawns") ?? new GameObject("Spawns").transform; }
			spawnsRoot.SetParent(transform);

			// GetComponentsInChildren includes spawnsRoot itself, so the root is skipped and only
			// its descendants are destroyed.
			var ts = spawnsRoot.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
				if (t == spawnsRoot)
				{
					continue;
				}
				DestroyImmediate(t.gameObject);
			}

			Vector3 delta = endCorner.position - startCorner.position;
			// Step counts are truncated, and the loops below are inclusive; e.g. a 35-unit span
			// with step 10 gives 3 steps and cells at 0, 10, 20 and 30.
			int stepsX = (int)Mathf.Abs(delta.x / step);
			int stepsZ = (int)Mathf.Abs(delta.z / step);

			for (int i = 0; i <= stepsX; i++)
			{
				for (int j = 0; j <= stepsZ; j++)
				{
					var p = startCorner.position + new Vector3(i * step * Mathf.Sign(delta.x), 0, j * step * Mathf.Sign(delta.z));
					RaycastHit hit;
					// The ray starts 10 units above the cell and reaches 20 down, so it finds
					// ground within 10 units either way. A cell is kept only if the hit lies
					// within 1 unit of the start corner's height.
					if (Physics.Raycast(p + Vector3.up * 10, Vector3.down, out hit, 20))
					{
						if (Mathf.Abs(hit.point.y - startCorner.position.y) > 1)
						{
							continue;
						}
					}
					else
					{
						continue;
					}

					// Any collider on any layer within radius 2 of a point 2.2 units up rejects
					// the cell.
					if (Physics.OverlapSphere(p + Vector3.up * 2.2f, 2).Length > 0)
					{
						continue;
					}

					var go = new GameObject("Spawn_" + i + "_" + j);

					var spawn = go.GetOrAdd<Spawn>();
					spawn.Team = -1;

					// Cells where the downward ray hit nothing were skipped above, so hit.point
					// is the ground under p.
					spawn.gameObject.transform.position = hit.point + Vector3.up * 0.1f;
					spawn.gameObject.transform.SetParent(spawnsRoot);
				}
			}
		}

		public List<Transform> GetNear(int team, Vector3 position, float radius, int count)
		{
			// Gives null for an unknown team. Otherwise it gives up to count spawns closer than
			// radius, in registration order.
			var result = new List<Transform>(4);
			List<Spawn> spawns = null;
			if (!dictionary.TryGetValue(team, out spawns))
			{
				Debug.LogErrorFormat("Dictionary is not contain {0}", team);
				return null;
			}

			foreach (var spawn in spawns)
			{
				if (Vector3.Distance(position, spawn.position) < radius)
				{
					result.Add(spawn.transform);
				}

				if (result.Count >= count)
				{
					break;
				}
			}
			return result;
		}

		public Transform GetPoint(int team, float checkDistance = 2)
		{
			List<Spawn> spawns = null;
			if (!dictionary.TryGetValue(team, out spawns))
			{
				Debug.LogErrorFormat("Dictionary is not contain {0}", team);
				return null;
			}

			// Makes up to 100 random picks, looking for a point with no player, neutral or unit
			// collider within checkDistance. If none is found, it returns any random point.
			for (int i = 100; i > 0; i--)
			{
				var point = spawns.RandomElement().transform;
				if (Physics.OverlapSphere(point.position, checkDistance, LayerMask.GetMask("Player", "Neutral", "Unit")).Length == 0)
				{
					return point;
				}
			}

			return spawns.RandomElement().transform;
		}

		private void OnDrawGizmos()
		{
			if (startCorner != null)
			{
				Debug.DrawLine(startCorner.position, startCorner.position + Vector3.right * (endCorner.position.x - startCorner.position.x), Color.cyan);
				Debug.DrawLine(startCorner.position, startCorner.position + Vector3.forward * (endCorner.position.z - startCorner.position.z), Color.cyan);
				Debug.DrawLine(endCorner.position, startCorner.position + Vector3.forward * (endCorner.position.z - startCorner.position.z), Color.cyan);
				Debug.DrawLine(endCorner.position, startCorner.position + Vector3.right * (endCorner.position.x - startCorner.position.x), Color.cyan);
				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere(startCorner.position, 1);
				Gizmos.DrawSphere(endCorner.position, 1);
			}
		}
	}
}
