// Stand-in for Unity's UnityEngine.LayerMask: a 32-bit layer mask with a plain layer-name table.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>JSON: written as {"value":N}; read from a plain int, {"value":N} or Unity's {"m_Bits":N}.</summary>
    [Serializable, JsonObject(MemberSerialization.OptIn), JsonConverter(typeof(LayerMaskJsonConverter))]
    public struct LayerMask
    {
        private int m_Mask;

        [JsonProperty] public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        public override string ToString() => m_Mask.ToString();
    }

    internal class LayerMaskJsonConverter : JsonConverter<LayerMask>
    {
        public override void WriteJson(JsonWriter writer, LayerMask value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(value.value);
            writer.WriteEndObject();
        }

        public override LayerMask ReadJson(JsonReader reader, Type objectType, LayerMask existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var token = Newtonsoft.Json.Linq.JToken.Load(reader);
            if (token.Type == Newtonsoft.Json.Linq.JTokenType.Integer) return (int)(long)token;
            if (token is Newtonsoft.Json.Linq.JObject o)
            {
                // "value" takes precedence over "m_Bits", then "m_Mask"; an object with none of
                // them, or a token that is neither an integer nor an object, returns
                // existingValue.
                var v = o["value"] ?? o["m_Bits"] ?? o["m_Mask"];
                if (v != null) return unchecked((int)(long)v);
            }
            return existingValue;
        }
    }
}
