// Stand-in for Unity's animation side: Animator keeps its parameters (bool/int/float/trigger) and the state asked
// for by Play. Nothing is animated.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        [NonSerialized] private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        [NonSerialized] private readonly List<int> _triggers = new List<int>();
        [NonSerialized] private readonly Dictionary<int, int> _layerState = new Dictionary<int, int>();
        public float speed { get; set; } = 1f;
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
        public void SetBool(int id, bool value) => _params[id] = value;
        public void SetInteger(int id, int value) => _params[id] = value;
        public void SetTrigger(int id) { _params[id] = true; if (!_triggers.Contains(id)) _triggers.Add(id); }

        // ---- states ----
        public void Play(string stateName) => Play(Id(stateName), -1, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _layerState[layer < 0 ? 0 : layer] = stateNameHash;
            playbackTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        /// <summary>
        /// An empty body in this stub, so calling it changes no parameter, state or playbackTime,
        /// unlike Unity, where Animator.Update evaluates the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }

        // ---- IK (values kept; nothing is posed) ----
        public float lookAtWeight { get; private set; }
        public Vector3 lookAtPosition { get; private set; }
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
    }
}
