// Engine stand-in: Resources.Load answers with what the host registered under a path (as a scene's
// author would have made the asset); anything else is a blank placeholder of the asked type, named
// after the path. Also ScriptableObject, the engine's data assets.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static void Register(string path, Object asset) { assets[path] = asset; }
        internal static void Clear() { assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            return Placeholder(path, systemTypeInstance);
        }

        /// <summary>The registered assets under the folder path.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (KeyValuePair<string, Object> a in assets)
                if ((a.Key.StartsWith(prefix) || path == "") && a.Value is T) found.Add((T)a.Value);
            return found.ToArray();
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object)) return EngineHost.CreatePrefab(name);
            Object o = type.GetConstructor(Type.EmptyTypes) != null
                ? (Object)Activator.CreateInstance(type)
                : (Object)RuntimeHelpers.GetUninitializedObject(type);
            o.instanceId = Object.NextId();
            o.name = name;
            return o;
        }
    }

    public class ScriptableObject : Object { }
}
