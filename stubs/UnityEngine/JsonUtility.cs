// Stand-in for Unity's UnityEngine.JsonUtility, on Newtonsoft.Json. Game types (and stand-in
// components) serialize as Unity does: their public fields and [SerializeField] fields, no properties,
// no static/readonly/[NonSerialized] fields, no UnityEngine.Object references. Stand-in data types
// (Vector3, Color, AnimationCurve...) use the JSON shape their own Newtonsoft attributes give.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            static readonly Assembly s_stubs = typeof(Object).Assembly;
            static readonly HashSet<Type> s_core = new HashSet<Type>
            {
                typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
                typeof(GameObject), typeof(Transform), typeof(RectTransform),
            };

            static bool UsesUnityRules(Type t) => t.Assembly != s_stubs || typeof(Object).IsAssignableFrom(t);

            static bool HoldsObjects(Type t)
            {
                if (typeof(Object).IsAssignableFrom(t)) return true;
                if (t.IsArray) return HoldsObjects(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return HoldsObjects(t.GetGenericArguments()[0]);
                return false;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (!UsesUnityRules(objectType)) return base.GetSerializableMembers(objectType);
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(ValueType) && !s_core.Contains(t); t = t.BaseType)
                    chain.Insert(0, t);
                var members = new List<MemberInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || HoldsObjects(f.FieldType)) continue;
                        // Every public or [SerializeField] field is taken whatever its type, so
                        // Dictionary fields and fields whose class lacks [Serializable] get filled
                        // here, whereas Unity's serializer skips both kinds.
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(SerializeReference), false))
                            members.Add(f);
                    }
                return members;
            }

            // Unity makes a [Serializable] class that has no parameterless constructor without running one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (UsesUnityRules(objectType) && !objectType.IsValueType && !objectType.IsAbstract && c.DefaultCreator == null)
                    (c.DefaultCreator, c.DefaultCreatorNonPublic) = (() => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType), false);
                return c;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo && UsesUnityRules(member.DeclaringType))
                {
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                }
                return p;
            }
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        /// <summary>Fills the fields named in the JSON on an existing object (MonoBehaviour, ScriptableObject or plain).</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }
}
