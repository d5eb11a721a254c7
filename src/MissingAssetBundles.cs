/*
 * Keeps a list of asset bundle records on a persistent object built from a prefab. create
 * instantiates the object, names it and stores the list; find later looks the object up by that
 * same name.
 */
using UnityEngine;
using System.Collections.Generic;

// class: MissingAssetBundles
public class MissingAssetBundles : EpicMightMonoBehaviour {
	private const string objectName = "MissingAssetBundles";

	public List<AssetTable.AssetRecord> list;

	// method: Start
	private void Start() {
		ready = true;
	}

	private void Awake() {
		ready = false;
		
		DontDestroyOnLoad(this);
	}

	public static void create(List<AssetTable.AssetRecord> list) {
		GameObject go;

		go				= (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/MissingAssetBundles"));
		go.name			= objectName;

		MissingAssetBundles mab = go.GetComponent<MissingAssetBundles>();
		mab.list = list;
	}

	public static MissingAssetBundles find () {
		return find<MissingAssetBundles> (objectName);
	}
}
