/*
 * Abstract base for MonoBehaviours that spawn prefabs by integer ID. A subclass supplies IResource
 * entries, which are indexed by ID on first use. Each entry's Path is appended to the path prefix,
 * loaded through Unity's Resources once, and cached per ID. Spawned objects are parented to
 * container, which falls back to this transform in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public abstract class ResourcesContainer : MonoBehaviour, IResourcesContainer
	{
		[SerializeField] protected string path = "FX/";
		[SerializeField] protected Transform container;
		[SerializeField] private bool syncronize;

		private Dictionary<int, Object> loadedResources = new Dictionary<int, Object>();
		private Dictionary<int, IResource> dictionary;
		private Dictionary<int, IResource> Dictionary
		{
			get
			{
				if (dictionary == null)
				{
					dictionary = new Dictionary<int, IResource>();
					// The index is built only once, so a duplicate ID makes Add throw and later
					// changes to the array are not seen.
					for (int i = 0; i < Resources.Length; i++)
					{
						dictionary.Add(Resources[i].ID, Resources[i]);
					}
				}

				return dictionary;
			}
		}

		public virtual IResource[] Resources { get { return GetResources(); } }

		protected abstract IResource[] GetResources();

		private void Start()
		{
			if (container == null)
			{
				container = transform;
			}
		}

		protected GameObject Instantiate(int id, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), object[] instantiationData = null)
		{
			return InstantiateResource(id, position, rotation);
		}

		protected GameObject InstantiateResource(int id, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			IResource shell = null;

			if (!Dictionary.TryGetValue(id, out shell))
			{
				return null;
			}

			Object obj = null;

			if (!loadedResources.TryGetValue(id, out obj))
			{
				obj = UnityEngine.Resources.Load(path + shell.Path);
				// The result is cached even when it is null, so a missing asset is not reloaded
				// but logs the error on every request.
				loadedResources.Add(id, obj);
			}

			if (obj == null)
			{
				Debug.LogErrorFormat("Loading error: '{0}'", path + shell.Path);
				return null;
			}

			// A null obj returns null after the logged error, before the cast and Instantiate.
			GameObject go = (GameObject)Object.Instantiate(obj, position, rotation);
			go.transform.SetParent(container);
			return go;
		}
	}
}
