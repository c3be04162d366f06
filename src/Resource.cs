/*
 * Base for loadable assets: a numeric id and a resource path string, both set in the inspector.
 * Subclasses may override Path.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public abstract class Resource : IResource
    {
        public int id;

        public string resource = string.Empty;


        public int ID
        {
            get
            {
                return id;
            }
        }

        public virtual string Path
        {
            get
            {
                return resource;
            }
        }
    }
}
