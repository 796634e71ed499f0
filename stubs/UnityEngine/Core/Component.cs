// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle messages found by name
// (private ones too), Invoke by method name and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal bool m_Awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public override string name { get => gameObject != null ? gameObject.name : base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }

        internal override bool IsAlive => !m_Destroyed && gameObject != null && !gameObject.m_Destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        internal virtual void OnOwnerActivated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Lifecycle.Call(this, "Awake");
            }
        }

        internal virtual void OnOwnerDeactivated() { }

        internal virtual void DestroyFromOwner()
        {
            if (m_Awoken) Lifecycle.Call(this, "OnDestroy");
            m_Destroyed = true;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
            // destroy a Transform component and logs an error instead.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            DestroyFromOwner();
            gameObject.m_Components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool m_Started;
        internal bool m_EnabledCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !m_Awoken) return;
                if (value) Enable(); else Disable();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        internal override void OnOwnerActivated()
        {
            base.OnOwnerActivated();
            if (m_Enabled && gameObject.activeInHierarchy && !m_Destroyed) Enable();
        }

        internal override void OnOwnerDeactivated()
        {
            if (m_Enabled && m_EnabledCalled) Disable();
        }

        private void Enable()
        {
            if (m_EnabledCalled) return;
            m_EnabledCalled = true;
            Lifecycle.Call(this, "OnEnable");
        }

        internal virtual void Disable()
        {
            if (!m_EnabledCalled) return;
            m_EnabledCalled = false;
            Lifecycle.Call(this, "OnDisable");
        }

        internal override void DestroyFromOwner()
        {
            if (m_EnabledCalled) Disable();
            base.DestroyFromOwner();
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.PendingInvoke> m_Invokes = new List<Engine.PendingInvoke>();

        public static void print(object message) => Debug.Log(message);

        internal override void Disable()
        {
            base.Disable();
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }

        internal override void DestroyFromOwner()
        {
            base.DestroyFromOwner();
            StopAllCoroutines();
            m_Invokes.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.RunCoroutineStep(co, Engine.Phase.Start);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.m_Stopped = true;
            m_Coroutines.Remove(routine);
        }

        /// <summary>Stops the coroutine started with this very enumerator; another one of the same method stops nothing.</summary>
        public void StopCoroutine(IEnumerator routine) => StopCoroutine(m_Coroutines.FirstOrDefault(c => c.m_Stack.LastOrDefault() == routine));

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToList()) StopCoroutine(co);
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Lifecycle.Find(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            m_Invokes.Add(new Engine.PendingInvoke { method = methodName, due = Time.time + time, rate = repeatRate });
            Engine.Register(this);
        }
        public void CancelInvoke(string methodName) => m_Invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking(string methodName) => m_Invokes.Any(i => i.method == methodName);
    }

    /// <summary>Finds and calls the engine messages (Awake, Update, OnTriggerEnter, ...) by name.</summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> Cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (Cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            if (m == null && argCount == 0)
                m = Find(type, name, 1) is MethodInfo one && one.GetParameters()[0].IsOptional ? one : null;
            Cache[key] = m;
            return m;
        }

        public static object Call(Object c, string name)
        {
            var m = Find(c.GetType(), name, 0);
            if (m == null) return null;
            return Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { Type.Missing });
        }

        public static bool Send(Component c, string name, object value)
        {
            var m = Find(c.GetType(), name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(c, m, new[] { value });
                return true;
            }
            m = Find(c.GetType(), name, 0);
            if (m == null) return false;
            Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { Type.Missing });
            return true;
        }

        public static object Invoke(Object c, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(m.IsStatic ? null : c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator) && mb.gameObject.activeInHierarchy)
                    return mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex, c);
                return null;
            }
        }
    }
}
