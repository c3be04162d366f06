/*
 * Describes crowd unit skins. Each ReferenceUnitCrowd carries a mesh, a material, flags for
 * default and neutral units, a quest requirement, a purchase id and a unit type, and
 * ReferenceUnitsCrowd holds the list of them. The dictionary written by Serialize adds only the
 * two flags to the base data. The other fields live only in Unity serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceUnitCrowd : Reference
    {
        [SerializeField] private Mesh mesh;
        /// <summary>
        /// Set at runtime rather than serialized. When set, CustomizerCrowd takes both mesh and
        /// bones from it instead of Mesh.
        /// </summary>
        public SkinnedMeshRenderer Skin { get; set; }

        [SerializeField] private Material material;
        [SerializeField] private bool isDefault;
        [SerializeField] private bool isNeutral;
        [SerializeField] private RequirementQuestComplete requirement;
        [SerializeField] private string purchaseId;

        [SerializeField] private string typeUnit = string.Empty;
        public string TypeUnit => typeUnit;
        public string PurchaseId => purchaseId;

        public IRequirement Requirement => requirement;
        public Material Material => material;
        public Mesh Mesh => mesh;
        public bool IsNeutral => isNeutral;
        public bool IsDefault => isDefault;

        public ReferenceUnitCrowd(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary[nameof(isDefault)] = isDefault;
            dictionary[nameof(isNeutral)] = isNeutral;

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            isDefault = dictionary.Extract<bool>(nameof(isDefault));
            isNeutral = dictionary.Extract<bool>(nameof(isNeutral));
        }
    }

    [Serializable]
    public class ReferenceUnitsCrowd : ReferenceCollection
    {
        [SerializeField] private List<ReferenceUnitCrowd> items;

        public override List<IReference> Items
        {
            get
            {
                // A missing list becomes an empty one, so Items never returns null.
                if (items == null)
                {
                    items = new List<ReferenceUnitCrowd>();
                }

                // ConvertAll builds a new list on each read, so adding to the result leaves items
                // unchanged.
                return items.ConvertAll<IReference>(item => item);
            }
        }

        public void SetList(List<ReferenceUnitCrowd> list)
        {
            // Keeps the caller's list itself rather than a copy.
            items = list;
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceUnitCrowd>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) => new ReferenceUnitCrowd(dictionary);
    }
}
