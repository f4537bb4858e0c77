// Stand-in for Unity's UnityEngine.Rendering namespace: rendering enums and the post-processing Volume framework
// (Volume, VolumeProfile, VolumeComponent, VolumeParameter) holding settings as data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

    [Serializable]
    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
        public abstract object BoxedValue { get; }
    }

    /// <summary>A setting of a volume component: its value and whether the volume overrides it.</summary>
    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;
        public VolumeParameter() { }
        public VolumeParameter(T value, bool overrideState = false) { m_Value = value; this.overrideState = overrideState; }
        public virtual T value { get => m_Value; set => m_Value = value; }
        public override object BoxedValue => m_Value;
        public override string ToString() => $"{value} ({overrideState})";
    }
    [Serializable]
    public class FloatParameter : VolumeParameter<float> { public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { } }

    /// <summary>One post-processing effect's settings (subclasses declare VolumeParameter fields).</summary>
    public class VolumeComponent : ScriptableObject
    {

        public IReadOnlyList<VolumeParameter> parameters =>
            GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(f => typeof(VolumeParameter).IsAssignableFrom(f.FieldType))
                .Select(f => (VolumeParameter)f.GetValue(this)).ToList();

        public void SetAllOverridesTo(bool state)
        {
            foreach (var p in parameters) if (p != null) p.overrideState = state;
        }
    }

    /// <summary>A list of volume components, at most one per type.</summary>
    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool isDirty { get; set; }

        public T Add<T>(bool overrides = false) where T : VolumeComponent => (T)Add(typeof(T), overrides);
        public VolumeComponent Add(Type type, bool overrides = false)
        {
            if (Has(type)) throw new InvalidOperationException("Component already exists in the volume");
            var c = (VolumeComponent)CreateInstance(type);
            c.name = type.Name;
            c.SetAllOverridesTo(overrides);
            components.Add(c);
            isDirty = true;
            return c;
        }
        public bool Has(Type type) => components.Any(c => c != null && c.GetType() == type);

        public bool TryGet<T>(out T component) where T : VolumeComponent => TryGet(typeof(T), out component);
        public bool TryGet<T>(Type type, out T component) where T : VolumeComponent
        {
            component = components.FirstOrDefault(c => c != null && c.GetType() == type) as T;
            return component != null;
        }
    }

    /// <summary>A post-processing volume. profile, as in Unity, gives this volume its own copy of sharedProfile
    /// (an empty profile if none): a scene that needs effects must give the volume a profile holding them.</summary>
    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
        [NonSerialized] private VolumeProfile _profile;

        public VolumeProfile profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = ScriptableObject.CreateInstance<VolumeProfile>();
                    if (sharedProfile != null)
                    {
                        _profile.name = sharedProfile.name + " (Instance)";
                        foreach (var c in sharedProfile.components)
                        {
                            if (c == null) continue;
                            var copy = Object.Instantiate(c);
                            copy.name = c.name;
                            _profile.components.Add(copy);
                        }
                    }
                }
                return _profile;
            }
            set => _profile = value;
        }
    }
}
