// Stand-in for Unity's animation side: Animator keeps its parameters (bool/int/float/trigger) and the state asked
// for by Play/CrossFade; RuntimeAnimatorController and AnimationClip hold names. Nothing is animated.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18 }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        private readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();
        public AnimationClip this[string name] { get => _overrides.TryGetValue(name, out var c) ? c : null; set => _overrides[name] = value; }
        public AnimationClip this[AnimationClip clip] { get => this[clip.name]; set => this[clip.name] = value; }
    }

    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping { get; set; }
    }

    public class Avatar : Object
    {
        public bool isValid => true;
        public bool isHuman => true;
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Time;
        internal float m_Length;
        internal float m_Speed;
        public int fullPathHash => m_Hash;
        public int shortNameHash => m_Hash;
        public int nameHash => m_Hash;
        public float normalizedTime => m_Time;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public bool loop => false;
        public int tagHash => 0;
        public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
        public bool IsTag(string tag) => false;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        [NonSerialized] private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        [NonSerialized] private readonly List<int> _triggers = new List<int>();
        [NonSerialized] private readonly Dictionary<int, int> _layerState = new Dictionary<int, int>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        public bool isHuman => avatar != null;
        public int layerCount => Math.Max(1, _layerWeights.Count);
        public float playbackTime { get; set; }

        /// <summary>A stable hash of the name (CRC-32), the same for the same name in every run.</summary>
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        private int Id(string name)
        {
            int id = StringToHash(name);
            _names[id] = name;
            return id;
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var kv in _params)
                {
                    var p = new AnimatorControllerParameter { name = _names.TryGetValue(kv.Key, out var n) ? n : kv.Key.ToString() };
                    if (kv.Value is bool b) { p.type = _triggers.Contains(kv.Key) ? AnimatorControllerParameterType.Trigger : AnimatorControllerParameterType.Bool; p.defaultBool = b; }
                    else if (kv.Value is int i) { p.type = AnimatorControllerParameterType.Int; p.defaultInt = i; }
                    else if (kv.Value is float f) { p.type = AnimatorControllerParameterType.Float; p.defaultFloat = f; }
                    list.Add(p);
                }
                return list.ToArray();
            }
        }
        public int parameterCount => _params.Count;

        public void SetBool(string name, bool value) => SetBool(Id(name), value);
        public void SetBool(int id, bool value) => _params[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _params.TryGetValue(id, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => SetInteger(Id(name), value);
        public void SetInteger(int id, int value) => _params[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => _params.TryGetValue(id, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => SetFloat(Id(name), value);
        public void SetFloat(int id, float value) => _params[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _params.TryGetValue(id, out var v) && v is float f ? f : 0f;
        /// <summary>A trigger stays set until ResetTrigger (nothing consumes it here).</summary>
        public void SetTrigger(string name) => SetTrigger(Id(name));
        public void SetTrigger(int id) { _params[id] = true; if (!_triggers.Contains(id)) _triggers.Add(id); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { _params[id] = false; if (!_triggers.Contains(id)) _triggers.Add(id); }
        public bool IsParameterControlledByCurve(string name) => false;

        // ---- states ----
        public void Play(string stateName) => Play(Id(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(Id(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(Id(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _layerState[layer < 0 ? 0 : layer] = stateNameHash;
            playbackTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) => Play(stateName, layer, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateName, layer, 0f);
        /// <summary>Name of the state last asked for on that layer (null if none).</summary>
        public string GetCurrentStateName(int layerIndex = 0) =>
            _layerState.TryGetValue(layerIndex, out var h) && _names.TryGetValue(h, out var n) ? n : null;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            m_Hash = _layerState.TryGetValue(layerIndex, out var h) ? h : 0, m_Time = playbackTime, m_Length = 1f, m_Speed = speed
        };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public bool HasState(int layerIndex, int stateID) => true;
        public void Rebind() { _params.Clear(); _triggers.Clear(); _layerState.Clear(); }
        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public void StartPlayback() { }

        // ---- layers ----
        public float GetLayerWeight(int layerIndex) => _layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights[layerIndex] = weight;
        public int GetLayerIndex(string layerName) => 0;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;

        // ---- IK (values kept; nothing is posed) ----
        public float lookAtWeight { get; private set; }
        public Vector3 lookAtPosition { get; private set; }
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        private readonly Dictionary<AvatarIKGoal, Vector3> _ikPos = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, Quaternion> _ikRot = new Dictionary<AvatarIKGoal, Quaternion>();
        private readonly Dictionary<AvatarIKGoal, float> _ikW = new Dictionary<AvatarIKGoal, float>();
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => _ikPos[goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => _ikPos.TryGetValue(goal, out var p) ? p : Vector3.zero;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => _ikRot[goal] = goalRotation;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => _ikRot.TryGetValue(goal, out var r) ? r : Quaternion.identity;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => _ikW[goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
    }
}
