// Stand-in for UnityEngine's Animator (parameters kept, played states recorded), legacy Animation, clips and controllers (placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
    }

    public class StateMachineBehaviour : ScriptableObject { }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, int> m_States = new Dictionary<int, int>();

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get; set; } = 1f;
        public bool isInitialized => isActiveAndEnabled;

        // Stable per name (FNV-1a), like Unity's hash of a parameter or state name.
        public static int StringToHash(string name)
        {
            unchecked
            {
                // These are FNV-1a numbers, not Unity's own hashes, so only ids made by this
                // method match.
                uint h = 2166136261;
                foreach (char c in name ?? string.Empty) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        // No controller graph: every parameter set is kept and can be read back; triggers stay set until reset.
        public void SetFloat(string name, float value) => m_Floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        /// <summary>
        /// A name that was never set reads as 0 with no warning, whereas Unity warns about a name
        /// its controller lacks.
        /// </summary>
        public float GetFloat(string name) => m_Floats.TryGetValue(StringToHash(name), out float v) ? v : 0f;
        public void SetInteger(string name, int value) => m_Ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Ints[id] = value;
        public int GetInteger(string name) => m_Ints.TryGetValue(StringToHash(name), out int v) ? v : 0;
        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => (m_Bools.TryGetValue(StringToHash(name), out bool v) && v) || m_Triggers.Contains(StringToHash(name));
        public void SetTrigger(string name) => m_Triggers.Add(StringToHash(name));
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => m_Triggers.Remove(StringToHash(name));

        // The state asked for is recorded as the layer's current one.
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => m_States[Math.Max(0, layer)] = StringToHash(stateName);
        /// <summary>
        /// Play and CrossFade make the state current at once, with no fade, and a layer of -1 means
        /// layer 0. In Unity the switch happens at the next update, and -1 means the first layer
        /// that holds the state.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Hash = m_States.TryGetValue(layerIndex, out int h) ? h : 0 };

        // Inverse kinematics: nothing is posed.
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public int layer { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
    }

    // Legacy animation: states by clip name; Play and Blend record what plays.
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        private Dictionary<string, AnimationState> m_States;

        private Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States != null) return m_States;
                m_States = new Dictionary<string, AnimationState>();
                foreach (var c in m_Animations) if (c != null) m_States[c.name] = new AnimationState { name = c.name };
                return m_States;
            }
        }

        // null for a name that has no clip, as in Unity.
        public AnimationState this[string name] => States.TryGetValue(name, out AnimationState s) ? s : null;

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (var o in States.Values) if (o.layer == s.layer) { o.enabled = false; o.weight = 0f; }
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            s.enabled = true;
            // fadeLength is ignored: the weight jumps to targetWeight at once, whereas Unity fades
            // to it over that time.
            s.weight = targetWeight;
        }
    }
}
