// Stand-in for Unity's audio: AudioClip (name, length), AudioSource (plays nothing, but records what it is asked to
// play: playedClips, and tracks isPlaying on the unscaled game clock).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        private float? _length;
        /// <summary>Seconds: samples / frequency, or the value the host set.</summary>
        public float length { get => _length ?? (frequency > 0 ? (float)samples / frequency : 0f); set => _length = value; }

    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip this source was asked to play (Play and PlayOneShot), oldest first.</summary>
        [NonSerialized] public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        private float _volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        [NonSerialized] private bool _playing, _paused;
        [NonSerialized] private double _startedAt;

        private static double Now => Time.unscaledTimeAsDouble;
        private double ClipSeconds => clip == null ? 0 : clip.length / Math.Max(0.01, Math.Abs(pitch));

        /// <summary>True from Play until the clip's length has passed (looping: for ever); a 0-length clip ends the next frame.</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused) return false;
                if (loop) return true;
                double elapsed = Now - _startedAt;
                if (elapsed <= 0 || elapsed < ClipSeconds) return true;
                _playing = false;
                return false;
            }
        }

        private void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _paused = false;
            _startedAt = Now;
            Record(clip);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Record(clip);
        }
        public static readonly List<AudioClip> PlayedAtPoint = new List<AudioClip>();
        static AudioSource() { UnityHost.onReset += () => PlayedAtPoint.Clear(); }

        private void Record(AudioClip c)
        {
            playedClips.Add(c);
        }
    }
}
