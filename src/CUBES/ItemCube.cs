/*
 * One selectable entry in the cube list. Initialize takes the cube data, a toggle group and an
 * index, shows the cube's translated name, its icon and the index, and turns toggle changes into
 * SetUse calls on the data.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CyreLor.CUBES
{
	public class ItemCube : UI.UIBase, IUIItem
	{
		#region Fields

		[SerializeField] private TextMeshProUGUI title;
		[SerializeField] private Image icon;
		[SerializeField] private Toggle toggle;
		[SerializeField] private TextMeshProUGUI number;
		
		private DataCube dataCube;

		#endregion

		#region IUIItem implementation

		public int ID { get; set; }

		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemCube;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}

		public void Initialize(params object[] parameters)
        {
            // Nothing is shown or wired when the parameters hold no cube data.
            dataCube = parameters.Get<DataCube>(0);

            if (dataCube != null)
            {
                if (toggle != null)
                {
                    // isOn is set before the listener is added, so showing the stored state
                    // doesn't call SetUse back.
                    toggle.isOn = dataCube.Used;
                    toggle.onValueChanged.AddListener(OnToogle);
                    // Every entry shares one ToggleGroup, so at most one entry is on at a time.
                    toggle.group = parameters.Get<ToggleGroup>(0);
                }

                if (number != null)
                {
                    number.text = parameters.Get<int>(0).ToString();
                }

                UpdateInfo();
            }
        }

		#endregion

		#region Functions

		private void UpdateInfo()
		{
            if (title != null)
            {
                title.text = dataCube.Reference.Name.Translate();
            }

            if (icon != null)
            {
                // Keeps the current sprite when the icon fails to load.
                icon.sprite = ResourcesLoader.Load<Sprite>(dataCube.Reference.Icon) ?? icon.sprite;
            }
        }

		private void OnToogle(bool value)
		{
            dataCube.SetUse(value);
		}

		#endregion

		#region BaseBehaviour 

		private void OnDestroy()
		{
			if (dataCube != null)
			{
				dataCube.OnChangedItem -= UpdateInfo;
			}
		}

		#endregion

		#region IMove implementation

		public void Move(int index)
		{

		}

		#endregion
	}
}
