// Stand-in for the maker's AMUtils JSON library (a SimpleJSON-style node tree): parsing through
// System.Text.Json, nodes with SimpleJSON's rules (a missing key or JSON null reads as a node that
// == null, gives 0/false and converts to a null string; Add replaces an existing key).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace AMUtils
{
    public static class JSON
    {
        /// <summary>The node tree of the text; null for empty text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using JsonDocument doc = JsonDocument.Parse(aJSON);
            return JSONNode.From(doc.RootElement);
        }
    }

    public abstract partial class JSONNode
    {
        internal abstract string Value { get; }
        internal abstract void Write(StringBuilder sb);

        public virtual JSONNode this[string aKey] => JSONNull.Instance;

        public JSONObject AsObject => this as JSONObject;
        public JSONArray AsArray => this as JSONArray;

        internal virtual double AsDouble =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;

        public int AsInt => (int)AsDouble;
        public float AsFloat => (float)AsDouble;
        public virtual bool AsBool => bool.TryParse(Value, out bool b) ? b : !string.IsNullOrEmpty(Value);

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        private static bool IsNull(object o) => o is null || o is JSONNull;

        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();

        public static implicit operator string(JSONNode d) => IsNull(d) ? null : d.Value;
        public static implicit operator int(JSONNode d) => IsNull(d) ? 0 : d.AsInt;
        public static implicit operator JSONNode(string s) => s == null ? JSONNull.Instance : new JSONString(s);
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator JSONNode(float n) =>
            new JSONNumber(double.Parse(n.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        public static implicit operator JSONNode(bool b) => new JSONBool(b);

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.m_List.Add(From(item));
                    return arr;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return JSONNull.Instance;
            }
        }

        private static readonly JsonSerializerOptions s_Escaping = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal static void WriteString(StringBuilder sb, string s) => sb.Append(JsonSerializer.Serialize(s, s_Escaping));
    }

    public partial class JSONObject : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey] =>
            aKey != null && m_Dict.TryGetValue(aKey, out JSONNode node) ? node : JSONNull.Instance;

        public void Add(string aKey, JSONNode aItem) => m_Dict[aKey ?? Guid.NewGuid().ToString()] = aItem ?? JSONNull.Instance;

        public JSONNode Remove(string aKey) => m_Dict.Remove(aKey, out JSONNode node) ? node : null;

        internal override string Value => "";

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public partial class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> m_List = new List<JSONNode>();

        public IEnumerator GetEnumerator() => m_List.GetEnumerator();

        internal override string Value => "";

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                m_List[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    internal sealed class JSONString : JSONNode
    {
        private readonly string m_Data;
        internal JSONString(string data) => m_Data = data;
        internal override string Value => m_Data;
        internal override void Write(StringBuilder sb) => WriteString(sb, m_Data);
    }

    internal sealed class JSONNumber : JSONNode
    {
        private readonly double m_Data;
        internal JSONNumber(double data) => m_Data = data;
        internal override string Value => m_Data.ToString("R", CultureInfo.InvariantCulture);
        internal override double AsDouble => m_Data;
        public override bool AsBool => m_Data != 0;
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    internal sealed class JSONBool : JSONNode
    {
        private readonly bool m_Data;
        internal JSONBool(bool data) => m_Data = data;
        internal override string Value => m_Data ? "true" : "false";
        public override bool AsBool => m_Data;
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    /// <summary>JSON null, also what a missing key reads as.</summary>
    internal sealed class JSONNull : JSONNode
    {
        internal static readonly JSONNull Instance = new JSONNull();
        internal override string Value => "null";
        public override bool AsBool => false;
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }
}
