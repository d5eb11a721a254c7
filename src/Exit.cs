/*
 * Shows the quit icon centred and scaled to the screen, then quits the application one second
 * after it is ready. Awake loads the texture. Start polls each frame until the texture is loaded,
 * then builds the draw matrix and sets ready, which gates drawing in OnGUI.
 */
using UnityEngine;
using System.Collections;


public class Exit : EpicMightMonoBehaviour {
	private Texture2D texture;
	private Rect rect;
	private Matrix4x4 scaleMatrix;

	public Exit () {
	}
	
    void OnGUI() {
        if (!ready) return;

		GUI.matrix = scaleMatrix;
		GUI.DrawTexture(rect, texture, ScaleMode.ScaleToFit);
	}
	
	private void quit() {
		Debug.Log("Quit.");
		Application.Quit();
	}
	private void testDownload() {
		var dl			= new System.Collections.Generic.List<AssetTable.AssetRecord>();
		dl.Add(new AssetTable.AssetRecord(0, @"Atlases800", 2460714628u, 4340769L));
		dl.Add(new AssetTable.AssetRecord(1, @"Heroes", 204372343u, 11941953L));
		ResourceLoading.downloadAssetBundles(dl);
	}

	IEnumerator Start() {
		do {
			yield return null;
		} while (texture == null);

		rect										= new Rect(0, 0, texture.width, texture.height);

		float scale									= ScreenTools.getTextureScaleToNearest (texture.width, texture.height, Screen.width, Screen.height);
		// The translation centres the scaled texture. A 512-wide icon at scale 2 on a 1024-wide
		// screen gives x = 512 - 512 = 0.
		scaleMatrix									= Matrix4x4.TRS(new Vector3(Screen.width/2 - texture.width*scale/2, Screen.height/2 - texture.height*scale/2, 0), Quaternion.identity, new Vector3(scale, scale, 1));

		Invoke("quit", 1.0f);
		ready										= true;
	}
	
	// Use this for initialization
	void Awake () {
		ready										= false;

		texture										= Resources.Load<Texture2D> ("Textures/icons/800/a5_icon_quit");
	}
}
