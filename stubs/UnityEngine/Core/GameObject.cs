// Stand-in for UnityEngine.GameObject: active state, components, tags, Find, SendMessage, and the
// activation rules that drive Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Cube = 3 }

    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_DontDestroy;
        private bool m_ActiveSelf = true;
        private bool m_Activated;

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool activateNow)
        {
            this.name = name;
            var tr = new Transform();
            tr.gameObject = this;
            m_Components.Add(tr);
            All.Add(this);
            m_Activated = activateNow;
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)m_Components[0];

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || !m_Activated) return false;
                var p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed GameObject ignores SetActive here; in Unity, calling it on a destroyed
            // object throws MissingReferenceException.
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            ActiveChanged(was);
        }

        /// <summary>Sends the activation messages when activeInHierarchy is no longer what it was.</summary>
        internal void ActiveChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (!was && now) OnBecameActive();
            else if (was && !now) OnBecameInactive();
        }

        /// <summary>Marks a built (cloned) hierarchy as live and runs Awake/OnEnable where it is active.</summary>
        internal void ActivateTree()
        {
            foreach (var go in SelfAndDescendants()) go.m_Activated = true;
            if (activeInHierarchy) OnBecameActive();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.m_Children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants())
                    yield return g;
        }

        internal void OnBecameActive()
        {
            foreach (var go in SelfAndDescendants().ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c && go.activeInHierarchy) c.OnOwnerActivated();
            }
        }

        internal void OnBecameInactive()
        {
            foreach (var go in SelfAndDescendants().ToList())
                foreach (var c in go.m_Components.ToArray())
                    if (c) c.OnOwnerDeactivated();
        }

        internal static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, false);
            if (src.transform is RectTransform) copy.AddComponent<RectTransform>();
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.transform.CopyLocalFrom(src.transform);
            foreach (var c in src.m_Components.Skip(1))
            {
                if (!c) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            if (c is Transform newTransform)
            {
                // A RectTransform replaces the plain Transform, keeping its place in the hierarchy.
                if (m_Components[0] is RectTransform) return m_Components[0];
                var old = transform;
                newTransform.CopyLocalFrom(old);
                newTransform.SetParentRaw(old.parent);
                foreach (var child in old.m_Children.ToArray()) child.SetParentRaw(newTransform);
                old.SetParentRaw(null);
                old.m_Destroyed = true;
                m_Components[0] = newTransform;
                return newTransform;
            }
            m_Components.Add(c);
            if (activeInHierarchy) c.OnOwnerActivated();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => c && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => m_Components.Where(c => c && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>
        /// Every ancestor is checked whatever its active state, unlike Unity, which skips
        /// components on inactive GameObjects unless includeInactive is set.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && !o)) return c;
            }
            return default;
        }

        /// <summary>
        /// Only the strings are compared here; Unity also reports an error when the tag is not
        /// defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var mb in m_Components.OfType<MonoBehaviour>().ToArray())
                if (mb) received |= Lifecycle.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static IEnumerable<GameObject> Live => All.Where(g => g);

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in Live.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
            return go;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // As in Unity, the whole hierarchy stays whole while its OnDisable and then OnDestroy run.
            var tree = SelfAndDescendants().ToList();
            foreach (var go in tree)
                foreach (var c in go.m_Components.ToArray())
                    if (c) c.OnOwnerDeactivated();
            foreach (var go in tree)
                foreach (var c in go.m_Components.ToArray().Reverse())
                    if (c) c.DestroyFromOwner();
            foreach (var go in tree)
            {
                go.m_Destroyed = true;
                All.Remove(go);
            }
            transform.SetParentRaw(null);
        }
    }
}
