using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Opens the game's asset bundles by kind (and variant, e.g. a city's first word), from StreamingAssets/AssetBundles,
/// keeping each open bundle until it is unloaded. It also remembers, per kind, the names of the prefabs that were
/// put into the pooling systems, so that an area change can take them out again.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
    public enum AssetBundleType
    {
        World,
        Cities,
        Dungeon,
        BattleArena,
        WarArena,
        WarGeneral,
        Encounter,
        Character,
        Particle
    }

    public delegate void InitializedDelegate();

    public static AssetBundleManager _Instance;

    public InitializedDelegate OnInitialized;

    private static readonly Dictionary<string, AssetBundle> _OpenBundles = new Dictionary<string, AssetBundle>();
    private readonly Dictionary<AssetBundleType, List<string>> _PooledBundles = new Dictionary<AssetBundleType, List<string>>();

    void Awake()
    {
        _Instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    /// <summary>
    /// Forgets the pooled prefab names; with unloadAll the open bundles are closed too. Then OnInitialized runs.
    /// </summary>
    public void Initiate(bool unloadAll)
    {
        _PooledBundles.Clear();
        if (unloadAll)
        {
            UnloadAllBundle();
        }
        if (OnInitialized != null)
        {
            OnInitialized();
        }
    }

    /// <summary>
    /// The caller is done loading from this kind's bundle: the bundle is closed, and what was
    /// loaded from it stays. A later GetBundle opens it again.
    /// </summary>
    public static void DoneUsing(AssetBundleType type, string variant = null)
    {
        string path = BundlePath(type, variant);
        AssetBundle bundle;
        if (_OpenBundles.TryGetValue(path, out bundle))
        {
            _OpenBundles.Remove(path);
            if (bundle != null)
            {
                bundle.Unload(false);
            }
        }
    }

    public static void UnloadAllBundle()
    {
        foreach (AssetBundle bundle in _OpenBundles.Values)
        {
            if (bundle != null)
            {
                bundle.Unload(true);
            }
        }
        _OpenBundles.Clear();
    }

    /// <summary>
    /// The name of an asset inside its bundle: the last part of its resource path, without extension.
    /// </summary>
    public static string GetAssetFromPath(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }

    public void AddPooledBundle(AssetBundleType type, string prefabName)
    {
        List<string> names = GetPooledBundle(type);
        if (!names.Contains(prefabName))
        {
            names.Add(prefabName);
        }
    }

    public List<string> GetPooledBundle(AssetBundleType type)
    {
        List<string> names;
        if (!_PooledBundles.TryGetValue(type, out names))
        {
            names = new List<string>();
            _PooledBundles.Add(type, names);
        }
        return names;
    }

    public static AssetBundle GetBundle(AssetBundleType type, string variant = null)
    {
        string path = BundlePath(type, variant);
        AssetBundle bundle;
        if (_OpenBundles.TryGetValue(path, out bundle) && System.Array.IndexOf(AssetBundle.GetAllLoadedAssetBundles(), bundle) >= 0)
        {
            return bundle;
        }
        bundle = AssetBundle.LoadFromFile(path);
        _OpenBundles[path] = bundle;
        return bundle;
    }

    public static AssetBundleCreateRequest GetBundleAsync(AssetBundleType type, string variant = null)
    {
        string path = BundlePath(type, variant);
        AssetBundle bundle;
        if (_OpenBundles.TryGetValue(path, out bundle) && System.Array.IndexOf(AssetBundle.GetAllLoadedAssetBundles(), bundle) >= 0)
        {
            _OpenBundles.Remove(path);
            bundle.Unload(false);
        }
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
        _OpenBundles[path] = request.assetBundle;
        return request;
    }

    private static string BundlePath(AssetBundleType type, string variant)
    {
        string name = type.ToString().ToLower();
        if (!string.IsNullOrEmpty(variant))
        {
            name += "." + variant;
        }
        return Path.Combine(Path.Combine(Application.streamingAssetsPath, "AssetBundles"), name);
    }
}
