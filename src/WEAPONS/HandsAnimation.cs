/*
 * Plays first-person hand clips on a legacy Animation component. AnimationClips groups clip names
 * under one HandsAnimationType and assigns them a layer. At Start the layers are assigned and Idle
 * is played. On each AnimationRequest, after a 0.25 second delay, a random clip of the requested
 * type is blended in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS
{
  [Serializable]
  public class AnimationClips
  {
    [SerializeField] private string name = string.Empty;
    [SerializeField] private HandsAnimationType type = HandsAnimationType.None;
    [SerializeField] private int layer;
    /// <summary>
    /// Each entry must name a clip present in the Animation component, because Start sets its layer
    /// through the indexer.
    /// </summary>
    [SerializeField] private string[] clips;

    public int Layer
    {
      get
      {
        return this.layer;
      }
    }

    public HandsAnimationType Type
    {
      get
      {
        return this.type;
      }
    }

    public string[] Clips
    {
      get
      {
        return this.clips;
      }
    }
  }

  public class HandsAnimation : MonoBehaviour, IAnimatorSubscriber
  {
    [SerializeField] private Animation animation;
    [SerializeField] private AnimationClips[] clips;

    private Dictionary<HandsAnimationType, AnimationClips> clipsDictionary;

    protected Dictionary<HandsAnimationType, AnimationClips> ClipsDictionary
    {
      get
      {
        // The dictionary is built on first use. Dictionary.Add throws on a repeated key, so each
        // HandsAnimationType may appear in only one entry.
        if(this.clipsDictionary == null)
        {
          this.clipsDictionary = new Dictionary<HandsAnimationType, AnimationClips>();
          for (var i = 0; i < this.clips.Length; i++)
          {
            this.clipsDictionary.Add(this.clips[i].Type, this.clips[i]);
          }
        }

        return this.clipsDictionary;
      }
    }

    #region Interface implementation

    public string Description
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }

    public void Reaction(Message message, params object[] parameters)
    {
      switch (message)
      {
        case Message.AnimationRequest:
          {
            // Each request waits 0.25 seconds before the clip starts.
            this.StartCoroutine(this.PlayCoroutine(0.25f, parameters.Get<HandsAnimationType>(0)));
            break;
          };

        default:
          {
            break;
          }
      }
    }

    #endregion

    private void Start()
    {
      for (var i = 0; i < this.clips.Length; i++)
      {
        for (var j = 0; j < this.clips[i].Clips.Length; j++)
        {
          this.animation[this.clips[i].Clips[j]].layer = this.clips[i].Layer;
        } 
      }

      // Idle plays only if an entry of that type exists. Otherwise nothing starts.
      this.TryPlayAnimation(HandsAnimationType.Idle);
    }

    private IEnumerator PlayCoroutine(float t, HandsAnimationType type)
    {
      yield return new WaitForSeconds(t);
      this.TryPlayAnimation(type);
    }

    private void TryPlayAnimation(HandsAnimationType type)
    {
      AnimationClips clips = null;
      // Types with no entry are ignored.
      if(!this.ClipsDictionary.TryGetValue(type, out clips))
      {
        return;
      }

      // The chosen clip is blended toward full weight over 0.3 seconds. Other playing clips are
      // not stopped by Blend, and layer order decides which one dominates.
      this.animation.Blend(clips.Clips.RandomElement(), 1, 0.3f);
    }

    /// <summary>
    /// Init replaces any inspector-assigned Animation with the one on this GameObject.
    /// </summary>
    public void Init()
    {
      this.animation = this.GetComponent<Animation>();
    }
  }
}
