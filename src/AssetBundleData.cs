/*
 * A serializable description of an asset bundle: type, path, file extension defaulting to
 * ".prefab", extra path and version. It also holds runtime load state: a loaded flag, progress and
 * the bundle itself. Assigning a non-null bundle marks the entry loaded with progress 1.
 */
using System;
using UnityEngine;

namespace CyreLor
{
  [Serializable]
  public class AssetBundleData
  {
    [SerializeField] private AssetBundleType type;
    [SerializeField] private string path = string.Empty;
    [SerializeField] private bool loaded;
    [SerializeField] private string extension = ".prefab";
    [SerializeField] private string additionalPath = string.Empty;
    [SerializeField] private uint version;
    /// <summary>
    /// This field is private and has no SerializeField, so the loaded bundle lives only at runtime.
    /// </summary>
    private AssetBundle bundle;

    public string AdditionalPath
    {
      get
      {
        return this.additionalPath;
      }
    }

    public uint Version
    {
      get
      {
        return this.version;
      }
    }

    public float Progress { get; set; }

    public string Extension
    {
      get
      {
        return this.extension;
      }
    }
    
    public AssetBundleType Type
    {
      get
      {
        return this.type;
      }
    }

    public string Path
    {
      get
      {
        return this.path;
      }
    }

    public bool Loaded
    {
      get
      {
        return this.loaded;
      }
      // Loaded can be set on its own, apart from Bundle.
      set
      {

        this.loaded = value;
      }
    }

    public AssetBundle Bundle
    {
      get
      {
        return this.bundle;
      }

      set
      {
        this.bundle = value;

        // Assigning null leaves Loaded and Progress as they were, so clearing those is up to the
        // caller.
        if(this.bundle != null)
        {
          this.loaded = true;
          this.Progress = 1;
        }
      }
    }
  }
}
