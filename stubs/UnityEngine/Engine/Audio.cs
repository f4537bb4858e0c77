// Stand-in for Unity's audio: AudioClip (name, length), AudioSource (plays nothing, but records what it is asked to
// play: playedClips / lastPlayed, and tracks isPlaying on the unscaled game clock), AudioListener.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        private float? _length;
        /// <summary>Seconds: samples / frequency, or the value the host set.</summary>
        public float length { get => _length ?? (frequency > 0 ? (float)samples / frequency : 0f); set => _length = value; }
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool preloadAudioData => true;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        private float[] _data = new float[0];
        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++) data[i] = offsetSamples + i < _data.Length ? _data[offsetSamples + i] : 0f;
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            int need = offsetSamples + data.Length;
            if (_data.Length < need) Array.Resize(ref _data, need);
            Array.Copy(data, 0, _data, offsetSamples, data.Length);
            return true;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = Math.Max(1, channels), frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip this source was asked to play (Play and PlayOneShot), oldest first.</summary>
        [NonSerialized] public readonly List<AudioClip> playedClips = new List<AudioClip>();
        public AudioClip lastPlayed => playedClips.Count > 0 ? playedClips[playedClips.Count - 1] : null;

        public AudioClip clip { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        private float _volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

        [NonSerialized] private bool _playing, _paused;
        [NonSerialized] private double _startedAt, _pausedAt;

        private static double Now => Time.unscaledTimeAsDouble;
        private double ClipSeconds => clip == null ? 0 : clip.length / Math.Max(0.01, Math.Abs(pitch));

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!_playing) return 0f;
                double t = (_paused ? _pausedAt : Now) - _startedAt;
                double len = ClipSeconds;
                if (loop && len > 0) t %= len;
                return (float)(t * Math.Abs(pitch));
            }
            set { _startedAt = (_paused ? _pausedAt : Now) - value / Math.Max(0.01, Math.Abs(pitch)); }
        }
        public int timeSamples { get => clip == null ? 0 : (int)(time * clip.frequency); set => time = clip == null ? 0f : (float)value / clip.frequency; }

        /// <summary>True from Play until the clip's length has passed (looping: until Stop); a 0-length clip ends the next frame.</summary>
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
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); _startedAt += delay; }
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Record(clip);
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null) PlayedAtPoint.Add(clip);
        }
        /// <summary>Clips played with PlayClipAtPoint.</summary>
        public static readonly List<AudioClip> PlayedAtPoint = new List<AudioClip>();
        static AudioSource() { UnityHost.onReset += () => PlayedAtPoint.Clear(); }

        public void Stop() { _playing = false; _paused = false; }
        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            _pausedAt = Now;
        }
        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _startedAt += Now - _pausedAt;
        }

        private void Record(AudioClip c)
        {
            playedClips.Add(c);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        static AudioListener() { UnityHost.onReset += () => { volume = 1f; pause = false; }; }
    }
}
