/*
 * Sorts a character's child transforms into customization slots and swaps its skin texture. A
 * child is sorted by whether its name contains a slot type's name. The local player's slots load
 * their saved choices, while other characters get random slots and a random skin. SetValues
 * supplies isMine and the skins. Start builds the slots only if none exist yet, so isMine must be
 * set before Start to affect Init. The UI instance gets ItemsInited and SkinSet messages and sends
 * NextSkin back through Reaction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class CustomizationToon : MonoBehaviour, ISubscriber
	{
		/// <summary>
		/// Keeps one slot per type, so several matching children gather in the same slot.
		/// </summary>
		private Dictionary<CustomizeType, CustomizationSlot> DictionarySlots { get; set; }
		private List <ICustomizationSlot> slots;
		[SerializeField] private Transform root;
		[SerializeField] private List <CustomizeType> customizationParameters = new List <CustomizeType>{CustomizeType.Head, CustomizeType.Body, CustomizeType.Extra, CustomizeType.Legs};
		[SerializeField] private List <Texture2D> skins;
		
		private bool isMine;
		private List <Material> materials;
		/// <summary>
		/// The first read collects the materials; later reads return the cached list.
		/// </summary>
		private List <Material> Materials 
		{
			get 
			{
				InitMaterials();
				return materials;
			}
		}

		/// <summary>
		/// Falls back to this object's own transform when no root is assigned.
		/// </summary>
		private Transform Root 
		{
			get {
				if (root == null) root = transform;
				return root;
			}
		}

		private bool Inited 
		{
			get 
			{
				return slots != null && slots.Count > 0;
			}
		}
		/// <summary>
		/// Starts at -1 until a skin is set, so NextSkin(+1) from here gives index 0.
		/// </summary>
		private int currentSkin = -1;

		public string Description 
		{ 
			get { return "[CustomizationToon] " + name; }
			set {name = value; }
		}
		
		/// <summary>
		/// Only NextSkin is handled; its first int parameter is the step direction.
		/// </summary>
		public virtual void Reaction (Message message, params object[] parameters)
		{
			switch (message){
				case Message.NextSkin:
					NextSkin(parameters.Get <int>(0));
					break;
			}
		}

		/// <summary>
		/// Runs once. It includes inactive renderers. Renderer.materials returns per-renderer
		/// instances, so retexturing affects only this character.
		/// </summary>
		private void InitMaterials ()
		{
			if (materials != null) return;
			materials = new List<Material>();
			Renderer[] skinnedMeshRenderers = Root.GetComponentsInChildren <SkinnedMeshRenderer>(true);
			for (int i = 0; i < skinnedMeshRenderers.Length; i++){
				materials.AddRange(skinnedMeshRenderers[i].materials);
			}
		}

		/// <summary>
		/// Appends to any existing skins rather than replacing them. The saved index defaults to 0
		/// and is reset to 0 when it is not below the passed list's count.
		/// </summary>
		public void SetValues (List<Texture2D> skins, bool isMine)
		{
			this.isMine = isMine;
			if (this.skins == null) this.skins = new List<Texture2D>();
			this.skins.AddRange(skins);
			Debug.LogFormat (this, "{0} - set skins: {1}", name, skins.Count);
			int index = ExtensionMethods.Get(SaveKey.Skin, 0);
			if (index >= skins.Count) index = 0;
			SetSkin(index);
		}

		private void Start ()
		{
			if (slots == null || slots.Count == 0) Init();
			ExtensionsBase.AddSubscriber(StaticType.UI, this);
		}

		private void OnDestroy() 
		{
			ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
		}

		/// <summary>
		/// Scans each direct child of Root once per type, in customizationParameters order. For
		/// example, a child named "HeadBand" lowercases to "headband", contains "head" and joins
		/// the Head slot. A name containing two type names joins both slots. Each item is added
		/// with its current active state.
		/// </summary>
		private void Init ()
		{
			slots = new List<ICustomizationSlot>();
			DictionarySlots = new Dictionary<CustomizeType, CustomizationSlot>();
			CustomizationSlot currentSlot= null;
			for (int i = 0; i < customizationParameters.Count; i++){
				foreach(Transform item in Root){
					CustomizeType type = customizationParameters[i];
					string name = item.name.ToLower();
					string typeName = type.ToString().ToLower();
					if (name.Contains(typeName)){
						if (!DictionarySlots.TryGetValue(type, out currentSlot)){
							currentSlot = new CustomizationSlot (type, isMine);
							DictionarySlots[type] = currentSlot;
							slots.Add (currentSlot);
						}
						currentSlot.Add(new CustomizationItem (name, item), item.gameObject.activeSelf);
					}
				}
			}
			for (int i = 0; i < slots.Count; i++){
				if (isMine){
					slots[i].Load();
				} else {
					slots[i].Randomize();
				}
			}

			// With an empty skin list this picks 0, and SetSkin then logs an error and returns.
			if (!isMine) SetSkin(Random.Range(0, skins.Count));
			((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.ItemsInited, new object[] {slots});
		}

		/// <summary>
		/// Wraps at both ends. With 3 skins, 2 + 1 becomes 0 and 0 - 1 becomes 2.
		/// </summary>
		private void NextSkin (int direction)
		{
			currentSkin += direction;
			if (currentSkin < 0) currentSkin = skins.Count - 1;
			if (currentSkin > skins.Count - 1) currentSkin = 0;
			SetSkin (currentSkin);
		}

		/// <summary>
		/// Sets the main texture on every collected material, then tells the UI which texture is
		/// now used.
		/// </summary>
		public void SetSkin (int index)
		{
			if (skins == null){
				Debug.LogErrorFormat (this, "{0} - Skins is Null!", name);
				return;
			}
			if (skins.Count == 0){
				Debug.LogErrorFormat (this, "{0} - Skins count is 0!", name);
				return;
			}
			currentSkin = index;
			for (int i = 0; i < Materials.Count; i++){
				Materials[i].mainTexture = skins[index];
			}
			Debug.Log ("SkinSet");
			((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.SkinSet, new object [] {skins[index]});
			// Only the local player's skin changes are written to the saved skin index.
			if (isMine) ExtensionMethods.Set(SaveKey.Skin, index);
		}
	}
}
