/*
 * Equipment model: CustomizeType decides which item point receives it, and Skin exposes the item's
 * skinned mesh.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class ModelItem : Model
    {
        [SerializeField]
        private CustomizeType type;

        [SerializeField]
        private SkinnedMeshRenderer skin;

        public override void Init()
        {
            skin = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        public override ModelType Type { get { return ModelType.Item; } }

        public CustomizeType CustomizeType { get { return type; } set { type = value; } }

        public SkinnedMeshRenderer Skin
        {
            get
            {
                // The getter falls back to a SkinnedMeshRenderer on this object only, while Init
                // also searches children.
                if (skin == null)
                {
                    skin = GetComponent<SkinnedMeshRenderer>();
                }

                return skin;
            }
        }
    }
}
