/*
 * Makes sure the asset bundles needed for the current level and screen size are present before
 * play goes on. Start deletes old Android expansion files and finds the Background. The start
 * coroutine then seeds or downloads the local table, parses it into list, and runs check. The
 * scene name decides which object runs the coroutines, and whether missing bundles cause a full
 * teardown or only a message box.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using System.Linq;

// class: CheckResourcesLocal
public class CheckResourcesLocal : MonoBehaviour {
	private List<AssetTable.AssetRecord> list;
	
	/// <summary>
	/// Holds the last computed set of missing records. It is reset to null at the start of each
	/// check and stays null when the table is empty or unread.
	/// </summary>
	public static List<AssetTable.AssetRecord> result;
	
	private Background background;

	public GameObject guiPrototype					= null;
	private int level								= 1;

	public CheckResourcesLocal(int l) {
		level = 1;
		if (l > 1) {
			level = l;
			UnityEngine.Debug.Log ("CheckResourcesLocal.level=" + level);
		}
	}

	/// <summary>
	/// Keeps a record only if its Level is at most level and the initial screen size accepts its
	/// name. For level 2, records of levels 1 and 2 pass and level 3 is dropped.
	/// </summary>
	public static List<AssetTable.AssetRecord> getListForLevel (List<AssetTable.AssetRecord> list, int level) {
		GSize actualSize	= ScreenManager.getGSizeInit ();

		List<AssetTable.AssetRecord> result = new List<AssetTable.AssetRecord> ();
		foreach (AssetTable.AssetRecord rec in list) {
			if (rec.Level <= level && actualSize.acceptResource (rec.Name)) {
				result.Add (rec);
			}
		}
		return result;
	}

	/// <summary>
	/// Zero marks "no value yet", so an empty list returns 0. For levels 3, 1, 2 the result is 1.
	/// </summary>
	public static int getListLevelMin (List<AssetTable.AssetRecord> list) {
		int min = 0;
		foreach (AssetTable.AssetRecord rec in list) {
			if (min == 0 || rec.Level < min) {
				min = rec.Level;
			}
		}
		return min;
	}

	public static int getListLevelMax (List<AssetTable.AssetRecord> list) {
		int max = 0;
		foreach (AssetTable.AssetRecord rec in list) {
			if (max == 0 || rec.Level > max) {
				max = rec.Level;
			}
		}
		return max;
	}

	public static long getListSize (List<AssetTable.AssetRecord> list) {
		long size = 0;
		foreach (AssetTable.AssetRecord rec in list) {
			size += rec.Size;
		}
		return size;
	}

	private IEnumerator check() {
		yield return null;
		result = null;
		if (list != null && list.Count > 0) {
			result = AssetBundleManager.getMissing (getListForLevel(list, level));
		}

		if (result != null && result.Count > 0) {
			UnityEngine.Debug.Log("result count=" + result.Count);
			// In the startup scene, missing bundles tear the scene down and go to the download
			// flow. In other scenes a message box is shown and network processing is unblocked.
			if (Application.loadedLevelName == "CheckResourcesOnStart") {
				UnityEngine.Debug.Log("result RedirectToDownload");
				RedirectToDownload(result);
			}
			else {
				UnityEngine.Debug.Log("ScreenMsgBox.showResourcesDownload");
				ScreenMsgBox.showResourcesDownload(result);
				NetworkManagerAsync.instance.setBlockProcessing(false);
			}
		} else {
			// load returns null when the local table is under three hours old, so the wait is
			// skipped. Otherwise this waits for the refresh download.
			LoadAssetTable lat = LoadAssetTable.load();
			while (lat != null && lat.Working) {
				yield return null;
			}
			if (Application.loadedLevelName == "CheckResourcesOnStart" || Application.loadedLevelName == "ResourceLoading") {
				Application.LoadLevel("Start");
			}
			else {
				NetworkManagerAsync.instance.setBlockProcessing(false);
			}
		}
	}

	/// <summary>
	/// Disconnects the network, clears the screens, and removes the script holder and the 2D UI
	/// root before the list goes to ResourceLoading.
	/// </summary>
	public static void RedirectToDownload (List<AssetTable.AssetRecord> downloadList) {
		if (NetworkManagerAsync.instance != null) {
			NetworkManagerAsync.instance.disconnect (true);
		}

		if (ScreenManager.Instance != null) {
			ScreenManager.Instance.clear ();
		} 
		ScreenParent.clean ();
		DestroyObject(GameObject.Find("ScriptHolder"));
		DestroyObject(GameObject.Find("UI Root (2D)"));
		
		ResourceLoading.downloadAssetBundles(downloadList);
	}

	IEnumerator start() {
		if (background != null) {
			while (!background.IsReady) {
				yield return null;
			}
		}

		// Without a revision, the table bundled in Resources is copied to the local file first. A
		// download happens only if no local table exists after that.
		if (!RevisionManager.isRevisionPresent ()) {
			LoadAssetTable.loadFromResources ();
		}

		if (!LoadAssetTable.exists ()) {
			LoadAssetTable lat				= new LoadAssetTable();
			lat.download();
			
			while (lat.Working) {
				yield return null;
			}
		}

		if (LoadAssetTable.exists ()) {
			listFromFile (LoadAssetTable.getLocalFileName ());
		}
		yield return null;

		startCoroutineWithRule (check ());
	}

    public void Start () {
		if (Application.platform == RuntimePlatform.Android) {
			string	bundleID;
			int		vercode		= 0;
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject	currentActivity		= up.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject 	packageManager		= currentActivity.Call<AndroidJavaObject>("getPackageManager");

				bundleID								= currentActivity.Call<string>("getPackageName");
				AndroidJavaObject packageInfo			= packageManager.Call<AndroidJavaObject>("getPackageInfo", bundleID, 0);
				vercode									= packageInfo.Get<int>("versionCode");
			}
			using(AndroidJavaClass ajc = new AndroidJavaClass("android.os.Environment")) {
				var env					= ajc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
				var envPath				= env.Call<string>("getPath");
				
				string apkExpOBBFolder	= string.Format("{0}/{1}/{2}", envPath, @"Android/obb", bundleID);

				// Tries the expansion files main.0 through main.29 for this package and deletes
				// each one. A failed delete is logged and the loop goes on.
				for (int mainVer = 0; mainVer < 30; mainVer++) {
					vercode				= mainVer;
					string fName = string.Format (@"{0}/main.{1}.{2}.obb", apkExpOBBFolder, vercode, bundleID);
					try {
						System.IO.File.Delete (fName);
					} catch (Exception ex) {
						Debug.LogError (ex);
					}
				}
			}
		}

		background = FindObjectOfType(typeof(Background)) as Background;
		
		if (level == 0) {
			level = 1;
		}

		startCoroutineWithRule (start ());
	}

	private Coroutine startCoroutineWithRule (IEnumerator routine) {
		// In the startup scene this component runs its own coroutines. Elsewhere they run on the
		// ScreenManager instance, which must exist by then.
		if (Application.loadedLevelName == "CheckResourcesOnStart") {
			return StartCoroutine (routine);
		}
		return ScreenManager.Instance.StartCoroutine (routine);
	}

	private void listFromFile (string fName) {
		string str						= File.ReadAllText (fName, Encoding.UTF8);
		list							= AssetTable.createList (str);
	}
	
	void Awake () {
		list = null;
			
		initGui(guiPrototype);
	}
	
	public static void initGui(GameObject guiPrototype) {
		// The name lookup keeps this persistent GUI to a single copy across scene loads.
		if (GameObject.Find("UI Root 2D Resources") == null) {
			var gui = (GameObject)Instantiate(guiPrototype);
			gui.name = "UI Root 2D Resources";
			
			DontDestroyOnLoad(gui);
		}
	}
}
