/*
 * Downloads the asset bundle table into the temporary download folder, moving through the host
 * prefixes on failure. Each instance writes to a .tbltmp file and renames it to .tbl only after a
 * download that succeeds and is not cancelled. Callers start download() and poll Working, which
 * stays true through retries. The static helpers check for the local table, seed it from
 * Resources, or refresh it when it is stale.
 */
using UnityEngine;
using System;
using System.Net;
using System.ComponentModel;
using System.IO;

// class: LoadAssetTable
public class LoadAssetTable {
	private const string extTmp			= ".tbltmp";
	private const string ext			= ".tbl";
	private const string fName			= "AssetBundlesTable";
	private static readonly string fileName					= fName + ext;
	private string localFileName;
	private int prefixNum;
	private Uri uri;
	private WebClient webClient;
	private int count;

	private bool working;

	// region: constructors
	public LoadAssetTable() {
		working = true;
		prefixNum = -1;

		setLocalFileName();

		webClient = new EpicWebClient(10000);

		webClient.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs e) {
			Debug.Log(string.Format("Download complete {0}, {1}", sender, e));

			if (e.Error != null) {
				Debug.LogException(e.Error);
				// After a failure the next host is tried. count allows hosts.Length retries, so
				// with 3 hosts up to 4 attempts are made. The early return keeps working true
				// while a retry runs.
				if (count++ < AssetBundleManager.hosts.Length) {
					download();
					return;
				}
				Debug.LogError(string.Format("Can't download {0}.", fileName));
			} else {
				if (!e.Cancelled) {
					FileInfo tmpFileInfo = new FileInfo(localFileName);
					if (tmpFileInfo.Exists) {
						string newName	= Path.ChangeExtension(localFileName, ext);
						// The older table is removed first because FileInfo.MoveTo fails when the
						// target file exists.
						if (File.Exists(newName)) {
							File.Delete(newName);
						}

						tmpFileInfo.MoveTo(newName); // переименовываем файлы

						Debug.Log(string.Format("File {0} downloaded from {1} ({2} bytes).", localFileName, uri, tmpFileInfo.Length));

					} else {
						Debug.LogError(string.Format("File {0} not exists!", localFileName));
					}
				} else {
					Debug.LogError(string.Format("Download file {0} from {1} is cancelled.", localFileName, uri));
				}
			}
			working = false;
		};
	}
	// endregion: constructors

	// region: properties
	public bool Working {
		get { return working; }
	}
	// endregion: properties
	
	// region: methods
	public void download() {
		working = true;
		nextURL();
		webClient.DownloadFileAsync(uri, localFileName);
	}

	~LoadAssetTable() {
		Debug.Log(string.Format("WebClient {0} disposed.", this.GetType()));
		if (webClient != null) {
			webClient.Dispose();
		}
	}

	private void setLocalFileName() {
		string tmpName		= Path.ChangeExtension(fileName, extTmp);
		localFileName		= Path.Combine(AssetBundleManager.tmpDownloadFolder, tmpName);

		if (File.Exists(localFileName)) {
			File.Delete(localFileName);
		}
	}

	private void nextURL () {
		prefixNum++;
		// prefixNum starts at -1, so the first call picks prefix 0. Past the last host it wraps
		// back to 0.
		if (prefixNum < 0 || prefixNum >= AssetBundleManager.hosts.Length) {
			prefixNum = 0;
		}
		string URL		= AssetBundleManager.getURLPrefix(prefixNum) + fileName;

		uri				= new Uri(URL);
	}

	public static LoadAssetTable load() {
		LoadAssetTable lat = null;
		var fileInfo = new FileInfo(getLocalFileName());
		if (fileInfo.Exists) {
			var lastWT	= fileInfo.LastWriteTimeUtc;	// время последней коррекции файла таблицы ассетов
			// A table written less than three hours ago counts as fresh, and null is returned. One
			// written two hours ago gives null; one written four hours ago starts a new download.
			if (lastWT.AddHours(3).CompareTo(DateTime.UtcNow) >= 0) {
				return lat;
			}
		}
		lat = new LoadAssetTable();
		lat.download();

		return lat;
	}

	public static string getLocalFileName () {
		return Path.Combine (AssetBundleManager.tmpDownloadFolder, fileName);
	}
	public static bool exists () {
		return File.Exists (getLocalFileName ());
	}
	public static bool loadFromResources () {
		bool done			= false;
		TextAsset res		= Resources.Load<TextAsset>(fName);
		if (res != null) {
			string localFileName	= getLocalFileName();
			if (File.Exists (localFileName)) {
				File.Delete (localFileName);
			}

			File.WriteAllText (localFileName, res.text);

			done = File.Exists (localFileName);
		}
		return done;
	}

	// endregion: methods
}
