// Stand-in for the Unity engine's Resources and AssetBundle (not Unity itself). The game's art and data are not here:
// what the host or a test registered under a path is returned, else a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>The host's or a test's part: what Resources.Load gives for this path.</summary>
        public static void Register(string path, Object asset) { s_Assets[path] = asset; }

        /// <summary>A blank placeholder of the type: an empty prefab, a white texture or sprite, an empty asset.</summary>
        internal static Object Placeholder(string path, Type type)
        {
            var name = path == null ? "" : path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject)) return Engine.MakePrefab(new GameObject(name));
            if (type == typeof(Sprite)) { var t = new Texture2D(4, 4) { name = name }; return Sprite.Create(t, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(TextAsset)) return new TextAsset("") { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (typeof(Component).IsAssignableFrom(type)) return null;
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) { var o = (Object)Activator.CreateInstance(type); o.name = name; return o; }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path != null && s_Assets.TryGetValue(path, out var a) && !Object.IsNull(a))
            {
                if (systemTypeInstance.IsInstanceOfType(a)) return a;
                if (a is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                return null;
            }
            // A path with nothing registered gives a blank placeholder, cached under that path, in
            // this stub, unlike Unity, which returns null for an asset it cannot find.
            var p = Placeholder(path, systemTypeInstance);
            if (p != null && path != null) s_Assets[path] = p;
            return p;
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
            return s_Assets.Where(kv => (kv.Key == path || kv.Key.StartsWith(prefix)) && systemTypeInstance.IsInstanceOfType(kv.Value)).Select(kv => kv.Value).ToArray();
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            // The request is already done when it is returned, while Unity completes a
            // ResourceRequest on a later frame.
            r.Finish();
            return r;
        }
        /// <summary>
        /// Nothing is unloaded here, while Unity frees assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.AllObjects(typeof(T)).Cast<T>().ToArray(); }
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    /// <summary>A bundle of the assets registered under its name with Resources.Register ("bundle/asset").</summary>
    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        public static AssetBundle LoadFromFile(string path)
        {
            // The file is never read and a bundle is always returned, while Unity returns null
            // when the file cannot be loaded.
            var b = new AssetBundle { name = System.IO.Path.GetFileName(path) };
            s_Loaded.Add(b);
            return b;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Finish();
            return r;
        }
        public static AssetBundle[] GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { return Resources.Load(this.name + "/" + name, type); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.allAssets = r.asset != null ? new[] { r.asset } : new Object[0];
            r.Finish();
            return r;
        }
        public Object[] LoadAllAssets(Type type) { return Resources.LoadAll(name, type); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { var r = new AssetBundleRequest { allAssets = LoadAllAssets(type) }; r.asset = r.allAssets.FirstOrDefault(); r.Finish(); return r; }
        /// <summary>
        /// The argument is ignored and no loaded object is destroyed, unlike Unity, which destroys
        /// the bundle's loaded assets when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); }
    }
}
