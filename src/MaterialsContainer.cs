/*
 * Collects a model's renderers and their materials on first use. InitRenderers takes every child
 * renderer, inactive ones included, and drops those whose name contains "hadow", that carry the
 * ignore tag, or that have a ParticleSystem. It does this only when the serialized list is empty.
 * Materials flattens each renderer's material array, while MaterialsDict maps each renderer to its
 * single material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class MaterialsContainer : MonoBehaviour
    {
        [SerializeField] private List<Renderer> renderers;
        [SerializeField] private List<Material> materials;
        [SerializeField] private string ignoreTag = "IgnoreMaterials";
        private Dictionary<Renderer, Material> materialsDict;

        public List<Material> Materials
        {
            get
            {
                // Rebuilt whenever the list is null or empty; for example, renderers holding 2 and
                // 1 materials give a list of 3.
                if (materials == null || materials.Count == 0)
                {
                    InitRenderers();

                    materials = new List<Material>();

                    for (int i = 0; i < renderers.Count; i++)
                    {
                        materials.AddRange(renderers[i].materials);
                    }
                }

                return materials;
            }
        }

        public Dictionary<Renderer, Material> MaterialsDict
        {
            get
            {
                // Built once; later changes to the renderer list are not reflected in the map.
                if (materialsDict == null)
                {
                    InitRenderers();
                    
                    materialsDict = new Dictionary<Renderer, Material>(renderers.Count);
                    for (int i = 0; i < renderers.Count; i++)
                    {
                        materialsDict[renderers[i]] = renderers[i].material;
                    }
                }

                return materialsDict;
            }
        }
        
        public List<Renderer> Renderers { get { InitRenderers();
            return renderers; } }

        public void InitRenderers()
        {
            // A non-empty serialized list is used as is, so the name, tag and particle filters are
            // not applied to it.
            if (renderers != null && renderers.Count > 0) return;
            
            renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
            renderers.RemoveAll(x=>x.name.Contains("hadow") || x.CompareTag(ignoreTag) || x.GetComponent<ParticleSystem>() != null);
        }
    }
}
