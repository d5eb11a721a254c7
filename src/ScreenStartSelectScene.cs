/*
 * Loads the four hero prefabs for the start selection screen from two asset bundles into
 * AssetBundleCache and hands them out by index. Start and, on a cache miss, getPrefab call
 * loadPrefabs. That method first clears the entries this object added, then fills prefabsKeys and
 * keys through loadPresonagePrefabAsync. clearCache runs again on destroy, so the cache entries go
 * away with the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public class ScreenStartSelectScene : SceneObject
{
    private HashSet<string> keys;

    private string[] prefabsKeys;

    //загрузить префабы
    public IEnumerator getPrefab(int id, Action<GameObject> aPrefab)
    {
        // A cache miss for the requested index reloads all four prefabs, not just that one, and
        // the key is looked up again afterwards.
        GameObject result = (GameObject)AssetBundleCache.Instance.getValue(prefabsKeys[id]);
                
        if (result == null)
        {
            IEnumerator e = loadPrefabs();
            while (e.MoveNext())
            {
                yield return e.Current;
            }
        }
        result = (GameObject)AssetBundleCache.Instance.getValue(prefabsKeys[id]);
        aPrefab(result);
    }

    private IEnumerator loadPrefabs()
    {
        var style = ScreenUtils.getStyle();
        WaitPanel.create(ScreenManager.Instance._panelMsgBox.gameObject, style);

        clearCache();
        prefabsKeys = new string[4];

		// Each heroAB entry holds a bundle name at [0] and an asset name at [1]. The bundle of
		// entry 0 supplies prefabs 0 and 2, and the bundle of entry 1 supplies prefabs 1 and 3.
		var ar = ScreenManager.Instance.heroAB[0];
		string assetBundleName = ar[0];
		var isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		var ab = AssetBundleManager.create(assetBundleName, isHvAsset);

		// Textures are applied to the bundle's materials before its prefabs are loaded from it.
		if (isHvAsset)
		{
			yield return StartCoroutine(AssetBundleManager.setTexturesToMaterials(assetBundleName, ab));
		}

		Debug.Log("Heores textures setted.");

		var e = loadPresonagePrefabAsync(ab, 0);
		while (e.MoveNext())
		{
			yield return null;
		}

		e = loadPresonagePrefabAsync(ab, 2);
		while (e.MoveNext())
		{
			yield return null;
		}

		// Unload(false) releases the bundle but keeps the loaded prefabs, which the cache now
		// holds.
		ab.Unload(false);
		e = ScreenManager.unloadUnusedAssets();
		while (e.MoveNext())
		{
			yield return null;
		}


		ar = ScreenManager.Instance.heroAB[1];
		assetBundleName = ar[0];
		isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		ab = AssetBundleManager.create(assetBundleName, isHvAsset);

		if (isHvAsset)
		{
			yield return StartCoroutine(AssetBundleManager.setTexturesToMaterials(assetBundleName, ab));
		}

		Debug.Log("HeoresWoman textures setted.");

		e = loadPresonagePrefabAsync(ab, 1);
		while (e.MoveNext())
		{
			yield return null;
		}

		e = loadPresonagePrefabAsync(ab, 3);
		while (e.MoveNext())
		{
			yield return null;
		}

		ab.Unload(false);
		e = ScreenManager.unloadUnusedAssets();
		while (e.MoveNext())
		{
			yield return null;
		}

		WaitPanel.destroy();
    }


	/// <summary>
	/// Загрузить префаб через AssetBundle и добавить в кэш
	/// </summary>
	private IEnumerator loadPresonagePrefabAsync(AssetBundle ab, int id)
	{
		var ar = ScreenManager.Instance.heroAB[id];
		
		var req = ab.LoadAsync(ar[1], typeof (GameObject));

		while(!req.isDone)
		{
			yield return null;
		}

		// The cache key comes back from add using the names in heroAB[id]. It is stored both by
		// index and in keys, so clearCache can remove it later.
		prefabsKeys[id] = AssetBundleCache.Instance.add(ar[0], ar[1], (GameObject)req.asset, 600);
		keys.Add(prefabsKeys[id]);
	}

    //выбор героя
    private IEnumerator Start()
    {
		yield return StartCoroutine(ScreenManager.unloadUnusedAssets());
		yield return StartCoroutine(loadPrefabs());
        ready = true;
    }

    private void clearCache()
    {
        prefabsKeys = null;
        // keys is copied into an array for remove; an empty or missing set skips the call.
        if ((keys != null) && (keys.Count > 0))
        {
            var ar = new string[keys.Count];
            keys.CopyTo(ar);
            AssetBundleCache.Instance.remove(ar);
            keys.Clear();
        }
        Resources.UnloadUnusedAssets();
    }

    void Awake()
    {
        ready = false;
        keys = new HashSet<string>();
    }

    void OnDestroy()
    {
        clearCache();
    }

    public static ScreenStartSelectScene create()
    {
        var go = create(@"ScreenStartSelectScene");
        return go != null ? (ScreenStartSelectScene)go : null;
    }
}
