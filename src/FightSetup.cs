/*
 * Prepares the fight scene and frees its cached assets afterwards. Awake clears ready and creates
 * the key list. The Start coroutine then loads the appearance effect asynchronously and caches it,
 * loads and instantiates the location's scene prefab, undarkens the screen and unloads unused
 * assets, and only then sets ready. OnDestroy removes from the asset cache every key gathered
 * through addKey.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FightSetup : EpicMightMonoBehaviour
{
	private List<string> keys;
	private string appearenceKey = null;

	public GameObject AppearencePrefab
	{
		// Stays null until Start has cached the appearance asset.
		get { return appearenceKey == null ? null : (GameObject)AssetBundleCache.Instance.getValue(appearenceKey); }
	}

	public void addKey(string key){
		// Duplicates are skipped so each key is removed only once in OnDestroy.
		if(!keys.Contains(key))
			keys.Add(key);
	}

	IEnumerator Start () {
		Style styleAppearenceLabelFind = ScreenManager.Instance.gSize == GSize.G480 ?
							 	StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1.0f, 1.0f)) 
																		: StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1.0f, 1.0f));

		AssetAsync asyn = new AssetAsync("Effects", "Appearance", typeof(GameObject));
		// Polls once per frame until the asynchronous load finishes.
		while(!asyn.IsDone)
			yield return null;
		// toCache may return null; then no key is added and AppearencePrefab keeps returning null.
		appearenceKey = asyn.toCache(-1);
		if(appearenceKey != null)
			addKey(appearenceKey);

		int locationId = LocationManager.Instance.getSceneId(ScreenParent.getLocationId());
		GameObject prefab = null;
		yield return StartCoroutine(ScreenManager.Instance.loadScenePrefab(locationId, delegate(GameObject value){
			prefab = value;
		}));

		LightmapSettings.lightmaps = null;
		
		yield return null;
		yield return new WaitForEndOfFrame();
		GameObject go = (GameObject)Instantiate(prefab);
		go.SetActive(true);
		ScreenParent.screenUnDark();
		yield return StartCoroutine(ScreenManager.unloadUnusedAssets());
		yield return null;
		ready = true;
	}

	void OnDestroy(){
		if(keys != null && keys.Count > 0)
			AssetBundleCache.Instance.remove(keys);
	}

	void Awake(){
		ready = false;
		keys = new List<string>(5);
	}
}
