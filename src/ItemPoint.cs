/*
 * Attaches an item's skinned mesh to a character. It loads the item model, copies its mesh into
 * this point's renderer and remaps each of the model's bones to the transform with the same name
 * under the character's "Root" hierarchy. It extends ModelPoint with a root bone, a skinned
 * renderer and a customize type, all of which are set from outside.
 */
using System.Linq;
using UnityEngine;


namespace CyreLor
{
	public class ItemPoint : ModelPoint
	{
		public Transform RootBone
		{
			get => rootBone;
			set => rootBone = value;
		}

		public SkinnedMeshRenderer Skin
		{
			get
			{
				return skin;
			}
			set
			{
				skin = value;
			}
		}

		public CustomizeType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		
		
		[SerializeField]
		private CustomizeType type;
		
		
		[SerializeField]
		private Transform rootBone;
		[SerializeField]
		private SkinnedMeshRenderer skin;
		
		
		

		public void InstantiateModel(int itemID)
		{
			// An id of -1 clears the mesh. The lookup below still runs with that id.
			if (itemID == -1)
			{
				Skin.sharedMesh = null;
			}

			var entity = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(itemID);

			if (entity != null)
			{
				// The path is built from the entity's slot and battle prefab name under
				// Models/Items.
				string path = "Models/Items/" + entity.Slot + "/" + entity.PrefabBattle;
				ModelItem model = Resources.Load<ModelItem>(path);
			
				if (model == null)
				{
					Debug.LogError("Item path '" + path + "' is not found!", this);
					return;
				}
				


				// The search starts at the top of this hierarchy, so the item must sit under a
				// character that has a "Root" transform.
				Transform root = transform.root.FindRecursively("Root");

				ModelItem instance = Instantiate(model, this.transform, false);
				Skin.sharedMesh = instance.Skin.sharedMesh;
				Transform[] bones1 = root.GetComponentsInChildren<Transform>(true).ToArray();
				Transform[] bones2 = new Transform[instance.Skin.bones.Length];

				// Each bone is matched by name. A missing source bone is passed on as a null name.
				for (int i = 0; i < instance.Skin.bones.Length; i++)
				{
					bones2[i] = root.FindRecursively(instance.Skin.bones[i] == null ? null : instance.Skin.bones[i].name);
				}

				Skin.bones = bones2;


				// The instance only supplies the mesh and the bone names, so it is hidden after
				// the copy.
				instance.SetActive(false);
			}

		}
	}

}
