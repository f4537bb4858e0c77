// Stand-in helper for the ToolBox.Serialization package's DataSerializer: the JSON rules its stores use.
// Like a field serializer it writes public fields and [SerializeField] private fields (no properties), so
// Unity structs (Vector2/3, Color, Quaternion...) keep only their x/y/z/w or r/g/b/a; types without a
// parameterless constructor are created uninitialised; a subtype stored in a base-typed field keeps its type
// name; references to engine objects (UnityEngine.Object) and delegates are not saved.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace ToolBox.Serialization
{
    internal static class SaveJson
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            Converters = { new EngineObjectConverter() },
        };

        public static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        public static Newtonsoft.Json.Linq.JToken ToToken(object value, Type declaredType)
        {
            if (value == null) return Newtonsoft.Json.Linq.JValue.CreateNull();
            using var writer = new Newtonsoft.Json.Linq.JTokenWriter();
            Serializer.Serialize(writer, value, declaredType);
            return writer.Token;
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (members.Any(m => m.Name == f.Name)) continue;
                        members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        /// <summary>Engine objects (textures, components...) and delegates are not save data: written as null.</summary>
        private sealed class EngineObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) =>
                typeof(UnityEngine.Object).IsAssignableFrom(objectType) || typeof(Delegate).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteNull();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType != JsonToken.Null) reader.Skip();
                return null;
            }
        }
    }
}
