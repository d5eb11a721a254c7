/*
 * Downloads every missing asset bundle archive with a progress window, unpacks each one in the
 * background and then loads the Start level. Another level calls downloadAssetBundles, which
 * stores the list and loads this level. Start then waits for settings, the UI and the background,
 * loads the record of installed bundles and runs download. For each record, downloadFile first
 * tries a copy in StreamingAssets and otherwise fetches it over HTTP, switching hosts on
 * connection errors. The archive is then queued in zips for the endless unzip coroutine, which
 * unpacks it and saves its CRC. The http, localFileName and remoteFileName fields carry each
 * step's result to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;

using UnityEngine;

using Object = UnityEngine.Object;

//! Load all assets from server.
/**
 * During loading progress bar is shown.
 */
public class ResourceLoading : EpicMightMonoBehaviour
{
	/// <summary>
	/// Queued work item for unzip, holding the archive path and its asset record.
	/// </summary>
	class UnzipData
	{
		public AssetTable.AssetRecord record;
		public string zipFileName;
		public readonly bool isHvAsset;

		public UnzipData(string zipFileName, AssetTable.AssetRecord record)
		{
			this.record = record;
			this.zipFileName = zipFileName;
			// True when the archive name contains ".unity3dwi"; unzip receives the flag with the
			// item.
			this.isHvAsset = this.zipFileName.IndexOf(".unity3dwi") > -1;
		}
	}

	private string httpPrefix;

	/// <summary>
	/// Index into AssetBundleManager.hosts that httpPrefix is built from. Awake starts it at -1, so
	/// the first setHttpPrefix selects host 0. It is not reset per record, so a host switched to
	/// stays in use for later files.
	/// </summary>
	private int prefixNum;

	private IniFile uploadedAssetBundlesInfo;

	List<AssetTable.AssetRecord> downloadList;
	List<UnzipData> zips;

	/// <summary>
	/// After download computes it, totalSize is in kilobytes, while currentSize counts bytes and is
	/// converted by showProgress.
	/// </summary>
	private long totalSize;
	private long currentSize;

	private int totalCount;
	private int current;
	private HttpResumableFileDownload http;
	private ProgressWindow progressWindow;
	
	private string localFileName;
	private string remoteFileName;

	public GameObject guiPrototype;

	private void Update()
	{
		// GetKey is true on every frame the key is held, so exitPrompt disables the component to
		// keep Update from opening more dialogs; running coroutines keep going.
		if(Input.GetKey(KeyCode.Escape))
		{
			exitPrompt();
		}
	}

	private void exitPrompt()
	{
		enabled = false;
		MessageWindow.create("exit_msg_text", "Continue", "exit", new EventDelegate.Callback(continueProcess), new EventDelegate.Callback(exit));
	}

	private void exit()
	{
		StopAllCoroutines();
		var root = GameObject.Find(EMUI.rootName);
		if(root!=null){ Destroy(root); }
		Application.LoadLevel("Exit");
	}
	
	private void continueProcess()
	{
		MessageWindow.destroy();
		enabled = true;
	}

	public IEnumerator download()
	{
		if ((downloadList == null) || (downloadList.Count == 0))
			yield break;

		totalCount = downloadList.Count;
		current = 0;
		totalSize = 0;
		currentSize = 0;

		int minLevel = CheckResourcesLocal.getListLevelMin(downloadList);
		int maxLevel = CheckResourcesLocal.getListLevelMax(downloadList);

		foreach(var record in downloadList)
		{
			this.totalSize += record.Size;
		}
		// Integer division, so record sizes summing to 1500 bytes give a total of 1 kB.
		totalSize = toKilobytes(totalSize);
		
		// The unpack loop runs alongside the downloads and consumes what toUnzip queues.
		StartCoroutine(unzip());
		yield return StartCoroutine(createInfoWindow());
		progressWindow.setCount(current, totalCount);
		showProgress(currentSize);
		DateTime startTime = DateTime.Now;
		if (downloadList.Count > 0)
		{
			HardwareWrapper.sendGAEvent("Resources", "Loading", "Start: " + minLevel + "-" + maxLevel);
		}
		foreach(var record in downloadList)
		{
			current++;
			progressWindow.setCount(current, totalCount);
			yield return StartCoroutine(downloadFile(record));

			// http stays null when the file was copied from StreamingAssets, so the size checks
			// and retries apply only to HTTP transfers.
			if (http != null)
			{
				//Если ошибка подключения и адрес ещё не перебирался
				while ((http.Exception != null) && (http.Exception is WebException) && (prefixNum < AssetBundleManager.hosts.Length - 1))
				{
					// Only connection errors switch host, and only while unused hosts remain. With
					// three hosts, the record is retried on host 1 and then host 2, after which
					// the loop ends and the last error is reported.
					setHttpPrefix();
					yield return StartCoroutine(downloadFile(record));
				}

				if (http.Exception != null)
				{
					yield return null;

					onException(http.Exception);
					yield break;
				}

				currentSize += http.LocalFileSize;

				// A size mismatch after a transfer without exception leads to one more download of
				// the same record; a second failure ends the loading as a connection error.
				if (http.LocalFileSize != http.RemoteFileSize)
				{
					Debug.LogError(string.Format("File {0} not downloaded correctly.", record.Name));
					yield return StartCoroutine(downloadFile(record));
					if ((http.Exception != null) || (http.LocalFileSize != http.RemoteFileSize))
					{
						yield return null;

						onException(http.Exception ?? new WebException(string.Format("File {0} not downloaded correctly.", record.Name)));
						yield break;
					}
				}
			
				showProgress(currentSize);
			}

			// localFileName is set for every record, so the archive is queued whether it came from
			// StreamingAssets or HTTP.
			if (!string.IsNullOrEmpty(localFileName))
			{
				toUnzip(new UnzipData(localFileName, record));
			}

			yield return null;
		}
		// Disabling stops the Escape check once all files are fetched; this coroutine itself
		// continues.
		enabled = false;
		yield return null;

		if (downloadList.Count > 0)
		{
			TimeSpan span = DateTime.Now.Subtract(startTime);
			//Если первая загрузка - установить уровень ресурсов
			if (GameObject.FindObjectOfType<Settings>() != null)
			{
				Settings.setResourcesLevel(maxLevel);
				Settings.setResourcesLevelStart(minLevel);
				Settings.setResourcesLevelStop(maxLevel);
				Settings.sendNeedToSendResourcesVersion(true);
				Settings.save();
			}
			HardwareWrapper.sendGAEvent("Resources", "Loading", "Stop: " + minLevel + "-" + maxLevel);
			long time_ms = (long)span.TotalMilliseconds;
			HardwareWrapper.sendGATiming("Resources", time_ms, "Loading", minLevel + "-" + maxLevel);
		}
		// The Start level is loaded only after the unpack queue drains, so every archive has been
		// unpacked and recorded first.
		while (zips.Count > 0)
		{
			yield return null;
		}
		//Старт игры после загрузки
		Application.LoadLevel("Start");
	}

	private IEnumerator downloadFile(AssetTable.AssetRecord record)
	{
		var isHvAsset = AssetBundleManager.isHvAsset(record.Name);
		// localFileName and remoteFileName are fields, so each call overwrites the previous
		// record's paths, and download reads them after this returns.
		localFileName = AssetBundleManager.getLocalDownloadFileName(record.Name, isHvAsset);
		// Resetting http lets download tell an extracted file, which leaves it null, from an HTTP
		// transfer.
		http = null;
		
		//Проверить в StreamingAssets
		yield return StartCoroutine(extractFile(record.Name, isHvAsset));
		if (!string.IsNullOrEmpty(remoteFileName))
		{
			showProgress(currentSize);
			// After an extraction this waits until at most one archive is queued, so local copies
			// do not pile up faster than they are unpacked.
			while (zips.Count > 1)
			{
				yield return null;
			}
		}
		else
		{
			remoteFileName = AssetBundleManager.getRemoteFileName(httpPrefix, record.Name, isHvAsset);
			yield return StartCoroutine(downloadFile());
		}
	}

	private IEnumerator extractFile(string prefix, bool isHvAsset)
	{
		string abName = AssetBundleManager.getZipAssetBundleFileName(prefix, isHvAsset);
		remoteFileName = Path.Combine(Application.streamingAssetsPath, abName);

		bool result = false;
		byte[] bytes = null;

		if (remoteFileName.Contains("://"))
		{
			using(WWW www = new WWW(remoteFileName))
			{
				yield return www;
				while(!www.isDone)
				{
					yield return null;
				}

				if (string.IsNullOrEmpty(www.error))
					bytes = www.bytes;
				else
					Debug.LogError(www.error);	
			}
		}
		else
		{
			try
			{
				bytes = File.ReadAllBytes(remoteFileName);
			}
			catch
			{
				bytes = null;
			}
		}

		// An empty or unreadable file counts as missing. Setting remoteFileName to null then tells
		// downloadFile to fetch the file over HTTP instead.
		result = ((bytes != null) && (bytes.Length > 0));

		if (result)
		{
			File.WriteAllBytes(localFileName, bytes);
			// Extracted bytes advance the same progress counter as HTTP transfers.
			currentSize += bytes.Length;
			Debug.Log("File " + remoteFileName + " extracted.");
		}

		if (!result)
		{
			remoteFileName = null;
		}

		yield return StartCoroutine(ScreenManager.unloadUnusedAssets());
	}
	
	private static long toKilobytes(long bytes)
	{
		return bytes / 1024;
	}

	IEnumerator createInfoWindow()
	{
		const string progressWindowName = "ProgressWindow";
		
		// The window is created only once, so a retry through repeat reuses it.
		if (progressWindow == null)
		{
			GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/" + progressWindowName);
			GameObject parent = find<UIAnchor>("WindowPanel/AnchorBottom").gameObject;
			GameObject go = NGUITools.AddChild(parent, prefab);
			go.name = progressWindowName;
			progressWindow = go.GetComponent<ProgressWindow>();

			while (!progressWindow.IsReady)
			{
				yield return null;
			}
		}
	}

	IEnumerator downloadFile()
	{
		http = new HttpResumableFileDownload(remoteFileName, localFileName);
		
		// A constructor failure is left in http.Exception, where download handles it with the same
		// host rotation.
		if (http.Exception != null)
		{
			yield break;
		}
		
		StartCoroutine(http.download());

		var i = 0;

		while(http.Working)
		{
			// Progress is refreshed on every fourth frame of the transfer, as i counts from 1 to 4
			// and then resets, and once more at the end.
			if (++i > 3)
			{
				showProgress(currentSize + http.LocalFileSize);
				i = 0;
			}
			yield return null;
		}
		
		showProgress(currentSize + http.LocalFileSize);
	}

	private void toUnzip(UnzipData dt)
	{
		lock(zips)
		{
			zips.Add(dt);
		}
	}

	IEnumerator unzip()
	{
		while(true)
		{
			// Only the head item is processed, and it is removed after its unpack finishes, so
			// zips.Count includes the archive being unpacked.
			if (zips.Count > 0)
			{
				var unzipData = zips[0];
				
				yield return StartCoroutine(unzip(unzipData.zipFileName, unzipData.record, unzipData.isHvAsset));
				
				lock(zips)
				{
					zips.Remove(unzipData);
				}
				
				unzipData = null;
			}

			yield return null;
		}
	}

	IEnumerator unzip(string fileName, AssetTable.AssetRecord record, bool isHvAsset)
	{
		Debug.Log("Unzipping... " + record.Name);

		string texturesDirectory = AssetBundleManager.getTexturesPath(record.Name);
		// Old textures for this asset are deleted before unpacking. A failed delete is logged and
		// retried on the next frame until the directory is gone.
		while(Directory.Exists(texturesDirectory))
		{
			try
			{
				Directory.Delete(texturesDirectory, true);
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}

			yield return null;
		}

		//Распаковка нового архива
		yield return StartCoroutine(Zipper2.unzipAllFilesByTypes(fileName, AssetBundleManager.assetBundlesFolder, texturesDirectory, null));
		//Удалить загруженный архив
		File.Delete(fileName);
		//Сохранить информацию об успешной закачке
		saveDownloadedInfo(record.Name, record.CRC.ToString());
	}
	
	private void showProgress(long val)
	{
		progressWindow.setSize(toKilobytes(val), totalSize);
	}

	private void onException(Exception exc)
	{
		// Stopping all coroutines also ends the unzip loop; a later repeat starts a new one
		// through download.
		StopAllCoroutines();

		enabled = false;

		Debug.LogException(exc);
		Debug.LogError(exc.Message);

		// Only a WebException opens the Repeat/exit dialog; any other exception is only logged,
		// and the component stays disabled.
		if (exc is WebException)
		{
			WebException webExc = (WebException)exc;
			Debug.LogError(string.Format("WebException status={0}", webExc.Status));

			MessageWindow.create("Connecting_error", "Repeat", "exit", new EventDelegate.Callback(repeat), new EventDelegate.Callback(exit));
		}
	}

	private void repeat()
	{
		MessageWindow.destroy();
		enabled = true;

		// download restarts from the first record with its counters reset.
		StartCoroutine(download());
	}

	IEnumerator waitSettings()
	{
		UISettings settings = GetComponent<UISettings>();
		while (!settings.IsReady)
		{
			yield return null; 
		}
	}

	IEnumerator OnApplicationPause(bool pause)
	{
		if (pause)
		{
			ready = false;
		}
		else
		{
			yield return StartCoroutine(waitSettings());
			ready = true;
		}
	}
	
	private void saveDownloadedInfo(string assetName, string crc)
	{
		// Each unpacked asset adds its name and CRC, and the whole file is rewritten at once, so
		// finished assets stay recorded if loading is interrupted.
		uploadedAssetBundlesInfo.add(null, assetName, crc);
		uploadedAssetBundlesInfo.save(AssetBundleManager.assetBudlesInfoFileName);
	}

	// Use this for initialization
	private IEnumerator Start()
	{
		yield return StartCoroutine(waitSettings());

		const string defLocalization = "English";
		Localization.language = defLocalization;
		Localization.language = defLocalization;

		ready = true;

		//Загрузка с включённым UI
		var emui = EMUI.find();
		while (!emui.IsReady)
		{
			yield return null;
		}

		var bg = FindObjectOfType<Background>();
		if (bg != null)
		{
			while (!bg.IsReady)
			{
				yield return null;
			}
		}

		//Подождать перед началом загрузки
		yield return null;
		
		//Загрузить информацию о скачанных ассетах
		if (File.Exists(AssetBundleManager.assetBudlesInfoFileName))
			uploadedAssetBundlesInfo.load(AssetBundleManager.assetBudlesInfoFileName);
		
		//Если нужно загружать - начинаем закачку
		var mab = MissingAssetBundles.find();
		// Without a MissingAssetBundles object nothing is downloaded and zips stays null.
		if (mab != null)
		{
			downloadList = mab.list;
			Destroy(mab.gameObject);

			zips = new List<UnzipData>(7);

			StartCoroutine(download());
		}
	}

	private void setHttpPrefix()
	{
		prefixNum++;
		// Wraps to 0 past the last host; for example, with three hosts index 3 becomes 0.
		if ((prefixNum < 0) || (prefixNum >= AssetBundleManager.hosts.Length))
			prefixNum = 0;
		httpPrefix = AssetBundleManager.getURLPrefix(prefixNum);

		Debug.Log("HttpPrefix=" + httpPrefix);
	}

	void Awake()
	{
		CheckResourcesLocal.initGui(guiPrototype);

		ready = false;

		prefixNum = -1;
		setHttpPrefix();
		uploadedAssetBundlesInfo = new IniFile();
	}

	public static ResourceLoading find()
	{
		return find<ResourceLoading>("Main");
	}

	/// <summary>
	/// Загрузить ресурсы, которых нет на этом устройстве.
	/// </summary>
	public static void downloadAssetBundles(List<AssetTable.AssetRecord> list)
	{
		// The holder must exist before the level loads, because Start in the new level reads it
		// from there.
		MissingAssetBundles.create(list);
		Application.LoadLevel("ResourceLoading");
	}
}
