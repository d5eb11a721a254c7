using UnityEngine;
using System;

/// <summary>
/// Represents an ongoing asynchronous loading of asset and provides the
/// wrapper for the loaded asset. It allows us also to unload the loaded
/// assetbundle if needed.
/// </summary>
public class AssetAsync : YieldInstruction
{
    private string key; // cache key
    private UnityEngine.Object asset;
    private bool fromCache = false;
    private AssetBundle assetBundle = null;
    private AssetBundleRequest req = null;
    private bool isHvAsset = false;

    /// <summary>
    /// Wraps a given asset, but do not apply or generates any cache key.
    /// Notice this may be applied for those non Hv Assets.
    /// </summary>
    /// <param name="asset">Asset.</param>
    public AssetAsync(UnityEngine.Object asset)
    {
        this.asset = asset;
        // A null key marks a plain wrapper: IsDone is true at once, and toCache and
        // toCacheIfAbsent return null.
        key = null;
        fromCache = false;
    }

    /// <summary>
    /// Initiates an asset loading process.
    /// If cached, we just copy the cached asset into this.asset, making IsDone
    /// returns true. The assetbundle creation process will be skipped in this case.
    /// </summary>
    /// <param name="assetBundleName">Url or path of the assetbundle.</param>
    /// <param name="assetName">Asset name.</param>
    /// <param name="type">Asset type.</param>
    public AssetAsync(string assetBundleName, string assetName, Type type) 
    {
        isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);

        // First check with the cache, just to make sure what to do exactly;
        // load or leave it as it is
        key = AssetBundleCache.generateKey(assetBundleName, assetName, type);
        asset = AssetBundleCache.Instance.getValue(key);
        // A cache hit creates no bundle and no request, which IsDone and unload both depend on.
        fromCache = asset != null;

        if (!fromCache)
        {
            assetBundle = AssetBundleManager.create(assetBundleName, isHvAsset);
            req = assetBundle.LoadAsync(assetName, type);
        }
        else
        {
            Debug.Log(string.Format("{0} loaded from cache by key {1}.", assetName, key));
        }
    }

    /// <summary>
    /// Puts the asset and corresponding key into the assetbundle cache.
    /// Notice that the generated cache key always have the format
    /// prefix + "____" + assetName + "____" + typeName; so it is supposed
    /// not to conflict with each other caused by asset name repetition.
    /// You may leave the cache accumulated due to the dynamically generating
    /// names. Even without conflict names, if not killed, will still use more
    /// and more memory. To avoid this cares the lifeTime parameter in second
    /// units better to be provided. -1 results a permanent cache, excepts
    /// user specially clears the cache.
    /// </summary>
    /// <returns>The cache.</returns>
    /// <param name="lifeTime">Life time in seconds.</param>
    public string toCache(int lifeTime)
    {
        // Before loading finishes, asset is still null, so this returns null and caches nothing.
        if (asset != null && key != null)
        {
            // replace if there is conflict caused by asset name repetition
            // best practice, assign a programmer preset name; or call toCacheIfAbsent(int)
            // at some point.
            AssetBundleCache.Instance.add(key, asset, lifeTime);
            return key;
        }
        return null;
    }

    public string toCacheIfAbsent(int lifeTime)
    {
        if (asset != null && key != null)
        {
            // When the key is already cached, the existing entry stays and the caller gets null
            // rather than the key.
            if (!AssetBundleCache.Instance.addIfAbsent(key, asset, lifeTime))
            {
                return null;
            }
            return key;
        }
        return null;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is done.
    /// If true, the loading process is already over; and causes
    /// the assetbundle unloaded from memory. Notice this may not clear
    /// all dependencies, I mean those bundles referenced by this assetbundle.
    /// </summary>
    /// <value><c>true</c> if is done; otherwise, <c>false</c>.</value>
    public bool IsDone
    {
        get
        {
            if (key != null)
            {
                if (req != null) {
                    if (req.isDone && assetBundle != null) {
                        // The loaded asset only reaches this field here, so toCache and Asset give
                        // nothing until IsDone has been read as true. Unload(false) frees the
                        // bundle, once, but keeps the asset just taken from it.
                        asset = req.asset;
                        assetBundle.Unload(false);
                        assetBundle = null;
                    }
                    return req.isDone;
                } else {
                    // With a key but no request, the asset came from the cache, so this is true at
                    // once.
                    return asset != null;
                }
            }
            // A null key means the asset was handed in directly, so there is nothing to wait for.
            return true;
        }
    }

    /// <summary>
    /// unload this.assetBundle.
    /// </summary>
    public void unload()
    {
        // On a cache hit or for a wrapped asset no bundle was ever created, so there is nothing to
        // unload.
        if (assetBundle != null)
            assetBundle.Unload(false);
    }

    /// <summary>
    /// Gets the assigned key of this instance. You may add some resources to this key,
    /// in order to build a bundle, or fetch its dependency info.
    /// </summary>
    /// <value>The key.</value>
    public string Key {
        get {
            return key;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="AssetAsync"/> is from cache.
    /// If true, an assetbundle already cached with the given cache key, and the
    /// wrapped asset is exactly the asset stored in the cache. Notice this,
    /// the caller can not distinguish between extracting the asset from the same
    /// assetbundle and extracting from different assetbundle; culprit is the
    /// cache key format. (See the AssetBundleCache.generateKey() for this)
    /// </summary>
    /// <value><c>true</c> if from cache; otherwise, <c>false</c>.</value>
    public bool FromCache {
        get
        {
            return fromCache;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this is a Hv asset.
    /// </summary>
    /// <value><c>true</c> if is Hv asset; or, <c>false</c>.</value>
    public bool IsHvAsset {
        get
        {
            return isHvAsset;
        }
    }

    /// <summary>
    /// Gets the asset.
    /// </summary>
    /// <value>The asset.</value>
    public UnityEngine.Object Asset {
        get
        {
            return asset;
        }
    }

    /// <summary>
    /// Finalize this instance.
    /// </summary>
    ~AssetAsync()
    {
    }
}
