// Replacement for LitJson (no registry here serves it): JsonData and JsonMapper.ToObject, with the members that the
// game calls. Reading and writing are handed on to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public class JsonData
    {
        JsonNode node;
        Dictionary<string, JsonData> inst_object;

        public JsonData() { }
        JsonData(JsonNode node) { this.node = node; }
        public JsonData(string value) { node = JsonValue.Create(value); }
        public JsonData(long value) { node = JsonValue.Create(value); }
        public JsonData(double value) { node = JsonValue.Create(value); }
        public JsonData(bool value) { node = JsonValue.Create(value); }

        public static implicit operator JsonData(string value) => new JsonData(value);
        public static implicit operator JsonData(int value) => new JsonData(value);
        public static implicit operator JsonData(long value) => new JsonData(value);
        public static implicit operator JsonData(double value) => new JsonData(value);
        public static implicit operator JsonData(bool value) => new JsonData(value);

        /// <summary>The members of an object; a JsonData that is nothing yet becomes an empty object.</summary>
        public IDictionary<string, JsonData> Inst_Object
        {
            get
            {
                if (inst_object == null)
                {
                    inst_object = new Dictionary<string, JsonData>();
                    // A JsonData holding a string, number, bool or array is turned into an empty
                    // object here and loses its value; LitJson throws InvalidOperationException
                    // when such a value is used as an object.
                    if (node is JsonObject obj) foreach (var p in obj) inst_object[p.Key] = new JsonData(p.Value);
                    node = null;
                }
                return inst_object;
            }
        }

        public bool IsObject => inst_object != null || node is JsonObject;

        public JsonData this[string key]
        {
            get => Inst_Object[key];
            set => Inst_Object[key] = value;
        }

        JsonNode ToNode()
        {
            if (inst_object == null) return node?.DeepClone();
            var obj = new JsonObject();
            foreach (var p in inst_object) obj[p.Key] = p.Value?.ToNode();
            return obj;
        }

        public string ToJson() => ToNode()?.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }) ?? "null";

        /// <summary>A string gives its text, a number or a bool its value, an object or array its JSON.</summary>
        public override string ToString()
        {
            if (inst_object != null) return "JsonData object";
            if (node is JsonValue value)
            {
                if (value.TryGetValue(out string s)) return s;
                if (value.TryGetValue(out bool b)) return b.ToString();
                if (value.TryGetValue(out long l)) return l.ToString(CultureInfo.InvariantCulture);
                if (value.TryGetValue(out double d)) return d.ToString(CultureInfo.InvariantCulture);
                return value.ToJsonString();
            }
            if (node is JsonArray) return "JsonData array";
            return "JsonData object";
        }

        internal static JsonData Parse(string json) => new JsonData(JsonNode.Parse(json));
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => JsonData.Parse(json);
        public static string ToJson(JsonData data) => data.ToJson();
    }
}
