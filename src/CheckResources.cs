/*
 * Downloads the asset bundle table from the first host prefix into the temporary download folder,
 * parses it, then either hands the locally missing bundles to ResourceLoading or loads the "Start"
 * scene. Awake must run first to build the URL and find the "InfoText" label. Start runs the
 * download coroutine to its end before the check coroutine, and the two share the parsed list
 * field.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


// class: CheckResources
public class CheckResources : EpicMightMonoBehaviour {
	private const string tblFileName	= "AssetBundlesTable.tbl";

    private string url;
	private List<AssetTable.AssetRecord> list;

	private GUIText infoText;

	public CheckResources() {
	}

	private System.Collections.IEnumerator check() {
		infoText.text				= "Check Asset Bundles.";

		List<AssetTable.AssetRecord> result = null;

		// Waits one frame so the status text is shown before the scan. A null or empty list skips
		// the scan and falls through to loading "Start".
		yield return null;
		if (list != null && list.Count > 0) {
			result = AssetBundleManager.getMissing(list);
		}

		if (result != null && result.Count > 0) {
			ResourceLoading.downloadAssetBundles(result);
		} else {
            Application.LoadLevel("Start");
		}
    }

	private IEnumerator downloadList () {
		string localFileName		= Path.Combine(AssetBundleManager.tmpDownloadFolder, tblFileName);

		infoText.text				= "Download Asset Bundle list.\nURL: " + url + "\nLocal: " + localFileName;

		HttpResumableFileDownload http		= new HttpResumableFileDownload(url, localFileName);

		// An exception recorded by the downloader before it starts is logged here and ends the
		// coroutine, leaving list null.
		if (http.Exception != null) {
			Debug.LogError(infoText.text);
			Debug.LogException(http.Exception);
			yield break;
		} else {
			StartCoroutine(http.download());
			while (http.Working) {
				yield return null;
			}

			if (http.Exception != null) {
				Debug.LogException(http.Exception);
				yield break;
			} else {
				if (File.Exists(localFileName)) {
					listFromFile(localFileName);
				}
			}
		}
		yield return null;
	}

	IEnumerator start() {
		yield return StartCoroutine (downloadList());
		StartCoroutine (check());
	}

    void Start () {
		StartCoroutine(start());

		// ready is set as soon as the coroutine is launched, not when the table has been
		// downloaded or checked.
		ready							= true;
	}

	private void listFromFile (string fName) {
		string str						= File.ReadAllText (fName, Encoding.UTF8);
		list							= AssetTable.createList (str);
	}

	void Awake () {
		ready							= false;

		url								= AssetBundleManager.getURLPrefix(0) + tblFileName;
		list = null;

		infoText						= find<GUIText>("InfoText");
		infoText.text					= "Check Resources";
	}
}
