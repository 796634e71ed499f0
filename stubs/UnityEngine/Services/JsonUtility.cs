// Stand-in for UnityEngine.JsonUtility, through Newtonsoft.Json with Unity's serializer rules: public fields and
// [SerializeField] private fields (base classes included) of serializable types; no properties, no
// dictionaries, no engine object references; fields missing from the text keep their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's JsonUtility also has FromJsonOverwrite, which fills an existing object
    /// (MonoBehaviour and ScriptableObject included); this stub has no such method, so only new
    /// objects can be read.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ByteArrayConverter() },
            FloatParseHandling = FloatParseHandling.Double,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object && !(obj is MonoBehaviour || obj is ScriptableObject))
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// Unity's FromJson throws an ArgumentException ("JSON must represent an object type") when
        /// the top level of the text is an array or a plain value. This stub hands such text to
        /// Newtonsoft, which reads it into arrays, lists, strings and numbers, because
        /// CreateContract keeps the default contract for those types.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || type.IsSubclassOf(typeof(Object)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try { return JsonConvert.DeserializeObject(json, type, Settings); }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
        }

        /// <summary>Unity's field rules as a Newtonsoft contract resolver.</summary>
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly Type[] EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

            protected override JsonContract CreateContract(Type objectType)
            {
                if (IsPlainValue(objectType) || objectType.IsArray || IsList(objectType)) return base.CreateContract(objectType);
                var contract = CreateObjectContract(objectType);
                contract.DefaultCreatorNonPublic = false;
                contract.DefaultCreator = () => Object.NewInstance(objectType);
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && !EngineBases.Contains(t); t = t.BaseType) chain.Insert(0, t);
                var fields = new List<MemberInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || !Object.IsSerialized(f)) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                        fields.RemoveAll(m => m.Name == f.Name);
                        fields.Add(f);
                    }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }

            private static bool IsPlainValue(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

            private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

            private static bool IsSerializable(Type t)
            {
                if (IsPlainValue(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
                if (t.IsArray || IsList(t))
                {
                    var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
                }
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
                if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.Assembly == typeof(object).Assembly) return false;
                if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) return true;
                return t.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        /// <summary>Unity writes byte arrays as arrays of numbers, not base64.</summary>
        private sealed class ByteArrayConverter : JsonConverter<byte[]>
        {
            public override void WriteJson(JsonWriter writer, byte[] value, JsonSerializer serializer)
            {
                writer.WriteStartArray();
                foreach (var b in value) writer.WriteValue(b);
                writer.WriteEndArray();
            }

            public override byte[] ReadJson(JsonReader reader, Type objectType, byte[] existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Convert.FromBase64String((string)token) : token.Select(x => (byte)(int)x).ToArray();
            }
        }
    }
}
