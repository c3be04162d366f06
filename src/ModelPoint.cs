/*
 * Loads a weapon model prefab from Resources at Models/Weapons/{Subfolder}/{PrefabBase}. The new
 * model replaces any model this point already holds and is attached to this transform according to
 * the point type. InstantiateModel and Path are virtual, so subclasses can change them.
 */
using UnityEngine;


namespace CyreLor
{
	public class ModelPoint : MonoBehaviour
	{
		[SerializeField]
		private ModelPointType pointType;

		protected IModel currentModel;
		protected IPrefabEntity entity;
		
		
		public ModelPointType Type
		{
			get
			{
				return pointType;
			}
		}

		protected virtual string Path
		{
			get
			{
				return entity.PrefabBase;
			}
		}

		public virtual IModel InstantiateModel(IPrefabEntity prefabEntity)
		{
			string path = string.Format("Models/Weapons/{0}/{1}", prefabEntity.Subfolder, prefabEntity.PrefabBase);
			Model model = Resources.Load<Model>(path);
			
			if (model == null)
			{
				Debug.LogError(name + " path: " + path + " - not found!", this);
				return null;
			}

			// The previous model is destroyed only after the new prefab has been found, so a
			// missing path leaves the old model in place.
			if (currentModel != null)
			{
				currentModel.DestroySelf();
			}
			
			currentModel = Instantiate(model);
			currentModel.SetParent(transform, pointType);

			Debug.Log(name + " path: " + prefabEntity.PrefabBase + " - instantiated!".FormatString("color:cyan"), currentModel.Transform);

			return currentModel;
		}
	}
}
