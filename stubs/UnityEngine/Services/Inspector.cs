// Not a Unity API: the host's way to set serialized fields by name, as a scene or asset file does in Unity.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Inspector
    {
        /// <summary>Sets the named field (private [SerializeField] ones and base classes' included), converting
        /// the value where needed (int to float, array to List, name to enum ...). Returns the target.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            var f = Object.AllFields(target.GetType()).FirstOrDefault(x => x.Name == field)
                ?? throw new ArgumentException(target.GetType().Name + " has no field '" + field + "'");
            f.SetValue(target, Convert(value, f.FieldType));
            return target;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            if ((type.IsArray || typeof(IList).IsAssignableFrom(type)) && value is IEnumerable items && !(value is string))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                var converted = items.Cast<object>().Select(x => Convert(x, elementType)).ToArray();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, converted.Length);
                    for (int i = 0; i < converted.Length; i++) array.SetValue(converted[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in converted) list.Add(x);
                return list;
            }
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
