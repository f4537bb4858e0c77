// Stand-in for Unity's UnityEngine.ParticleSystem: play state and the module settings (main, emission,
// shape) kept as data; module structs write through to their system, as Unity's do. No particles are simulated.
using System;

namespace UnityEngine
{

    public class ParticleSystem : Component
    {

        /// <summary>All module settings of one system (the module structs point here).</summary>
        [Serializable]
        internal class Settings
        {


            public Vector3 scale = Vector3.one;
        }

        internal Settings settings = new Settings();
        [NonSerialized] private bool _playing, _paused, _emitting;

        public struct ShapeModule
        {
            internal Settings s;
            public Vector3 scale { get => s.scale; set => s.scale = value; }
        }
        public ShapeModule shape => new ShapeModule { s = settings };
        /// <summary>How many times Play was called (what the host can check).</summary>
        public int playCount { get; private set; }

        private System.Collections.Generic.IEnumerable<ParticleSystem> Tree(bool withChildren) =>
            withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Tree(withChildren)) { p._playing = true; p._paused = false; p._emitting = true; p.playCount++; }
        }
    }
}
