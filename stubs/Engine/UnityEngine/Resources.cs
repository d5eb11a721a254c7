// Stand-in for UnityEngine.Resources: the game's built-in assets are not here, so loads give blank placeholders named after the asset.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance) => Provided(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(GameObject));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var one = Provided(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
            return one == null ? new Object[0] : new[] { one };
        }
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();

        // The player's built-in assets and those of the bundles (path, or BUNDLE:ASSET; type => asset, or null for a placeholder). A GameObject it builds (scripts not
        // woken) becomes a prefab asset: out of the scene, copied by Instantiate.
        public static Func<string, Type, Object> Provider;

        internal static Object Provided(string path, Type type)
        {
            if (Provider == null) return null;
            Object o;
            MonoBehaviour.suspendLifecycle++;
            try { o = Provider(path, type); }
            finally { MonoBehaviour.suspendLifecycle--; }
            if (o is GameObject go) go.MakeAsset();
            return o;
        }

        // A blank object of the asked type (a prefab asset GameObject when a GameObject or no type is asked, holding the component when one is asked), named after the asset.
        internal static Object Placeholder(string path, Type type)
        {
            string name = path == null ? "" : path.Substring(path.LastIndexOf('/') + 1);
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, true).AttachComponent(type);
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(type); }
            o.name = name;
            return o;
        }
    }
}
