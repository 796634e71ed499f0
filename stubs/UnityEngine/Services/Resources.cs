// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject. Text assets are the files under
// Resources/ beside the stubs assembly (the game's src/Resources, copied there). Art, sounds, prefabs and
// ScriptableObject assets do not exist, so loading one gives a blank placeholder of the asked type named after
// the asset; a prefab placeholder is a parked GameObject that never runs itself but instantiates as a live one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && FindFile(path) is string file)
                return ReadText(file);
            if (systemTypeInstance == typeof(TextAsset)) return null;
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var prefab = (GameObject)Load(path, typeof(GameObject));
                return prefab.GetComponent(systemTypeInstance) ?? prefab.AddComponent(systemTypeInstance);
            }
            var key = (path, systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance);
            if (!s_Loaded.TryGetValue(key, out var asset) || !asset)
                s_Loaded[key] = asset = Placeholder(Path.GetFileName(path), key.Item2);
            return asset;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        /// <summary>Only text assets exist, so only they are found in a folder.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (Object)ReadText(f)).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>Nothing is held in memory here, so the sweep is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        private static TextAsset ReadText(string file) => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };

        private static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject))
            {
                // A GameObject built but never activated: not found, not updated, kept across scene loads;
                // Instantiate copies it as an active, live object.
                var go = new GameObject(name, false);
                Object.DontDestroyOnLoad(go);
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            var asset = (Object)Object.NewInstance(type);
            asset.name = name;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom);
            }
        }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Creates the object and sends it Awake and OnEnable, found by name as the engine does.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }
}
