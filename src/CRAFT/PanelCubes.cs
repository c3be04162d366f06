/*
 * On Start, fills the panel with one cube item per entry in the profile's cube data, placed under
 * root, sharing one toggle group and given its list index; nothing is built if the data is
 * missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CRAFT
{
	public class PanelCubes : UI.UIBase
	{
        [SerializeField]
        private Transform root;
        [SerializeField]
        private ToggleGroup toggleGroup;

        private DataCubes cubes;

        void Start()
        {
            cubes = this.GetDatas<DataCubes>(ReferenceType.Cubes);

            if (cubes != null)
            {
                for (int i = 0; i < cubes.Items.Count; i++)
                {
                    UIItemType.ItemCube.Create(root, cubes.Items[i], toggleGroup, i);
                }
            }
        }
    }
}
