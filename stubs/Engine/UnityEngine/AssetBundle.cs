// Stand-in for UnityEngine.AssetBundle: opened from its file (null where the file is missing); its assets are those the
// player builds (asked for as "BUNDLE:ASSET"), else blank placeholders.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public string path { get; private set; }

        public static AssetBundle CreateFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("AssetBundle file not found: " + path);
                return null;
            }
            return new AssetBundle { path = path, name = Path.GetFileNameWithoutExtension(path) };
        }

        public Object mainAsset => Load(name, typeof(GameObject));
        public Object Load(string name) => Load(name, typeof(GameObject));
        public Object Load(string name, Type type) => Loaded() ? Resources.Provided(this.name.Split('.')[0] + ":" + name, type) ?? Resources.Placeholder(name, type) : null;
        /// <summary>
        /// Finished at once here; Unity completes the load over later frames.
        /// </summary>
        public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest { asset = Load(name, type), isDone = true, progress = 1f };
        /// <summary>
        /// Empty here; Unity returns all the bundle's assets.
        /// </summary>
        public Object[] LoadAll() => new Object[0];
        public Object[] LoadAll(Type type) => new Object[0];
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;

        bool Loaded()
        {
            if (!destroyed) return true;
            Debug.LogError("AssetBundle '" + name + "' has been unloaded.");
            return false;
        }
    }
}
