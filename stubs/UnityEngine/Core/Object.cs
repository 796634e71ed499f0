// Stand-in for UnityEngine.Object: Unity's null rules (a destroyed object == null), deferred Destroy,
// Instantiate (deep copy of a GameObject hierarchy) and the scene-wide Find functions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool m_Destroyed;
        private string m_Name;

        public virtual string name
        {
            get => m_Name ?? "";
            set => m_Name = value;
        }

        /// <summary>
        /// The runtime identity hash is used, so two live objects can share an ID, unlike Unity,
        /// where each live object has a distinct instance ID.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        internal virtual bool IsAlive => !m_Destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.IsAlive;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.IsAlive;
            bool bNull = ReferenceEquals(b, null) || !b.IsAlive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive;
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!obj) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() => m_Destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // On a child object, this stub marks its root to be kept; Unity instead warns that
            // DontDestroyOnLoad works only for root GameObjects and keeps nothing.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>Active objects only, as in Unity.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return GameObject.All.Where(g => g.activeInHierarchy).ToArray();
            return GameObject.All.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.m_Components)
                .Where(c => c && type.IsInstanceOfType(c))
                .Cast<Object>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var copy = (T)CloneObject(original, parent, worldPositionStays, null, null);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)CloneObject(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)CloneObject(original, parent, false, position, rotation);

        public static Object Instantiate(Object original) => CloneObject(original, null, false, null, null);

        private static Object CloneObject(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = GameObject.CloneHierarchy(sourceGo, map);
            clone.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            clone.ActivateTree();
            if (original is Component oc) return (Object)map[oc];
            return clone;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>What Unity serializes: public or [SerializeField] fields, not [NonSerialized], no delegates;
        /// with anyAccess, private fields too.</summary>
        internal static bool IsSerialized(FieldInfo f, bool anyAccess = false) =>
            !f.IsStatic && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (anyAccess || f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        /// <summary>Game scripts keep what Unity serializes; the engine's own components keep all their state.</summary>
        private static bool IsCopied(FieldInfo f) => IsSerialized(f, f.DeclaringType.Assembly == typeof(Object).Assembly);

        /// <summary>A new instance by the parameterless constructor (a private one too), or an uninitialized one when there is none.</summary>
        internal static object NewInstance(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (var f in AllFields(src.GetType()))
            {
                // The engine's bookkeeping (owner, lifecycle, coroutines, hierarchy) belongs to the copy.
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour)
                    || f.DeclaringType == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(f.DeclaringType)) continue;
                if (IsCopied(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var et = a.GetType().GetElementType();
                if (!typeof(Object).IsAssignableFrom(et) && !IsSerializableClass(et)) return a.Clone();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var item in (System.Collections.IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t, true);
                foreach (var f in AllFields(t))
                    if (IsCopied(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
            && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
    }
}
