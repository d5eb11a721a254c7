/*
 * Loads the Ashes prefab from an asset bundle on Awake and instantiates it while the LIGHTMAP_ON
 * shader keyword is globally enabled.
 */
using UnityEngine;

public class AssetBundleCacheTest : MonoBehaviour {
	void Awake()
	{
		Shader.EnableKeyword("LIGHTMAP_ON");

		AssetBundle assetBundle = AssetBundleManager.create("Ashes");
		GameObject go = (GameObject)assetBundle.Load("Ashes", typeof(GameObject));		
		assetBundle.Unload(false);					
		Instantiate(go);
		Shader.DisableKeyword("LIGHTMAP_ON");
	}
}
