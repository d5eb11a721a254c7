/*
 * Test screen for asset bundle downloads: Awake builds the remote URL and local path for the
 * Heroes bundle through AssetBundleManager, and OnGUI shows both with a Download button. The
 * button runs download0, which fetches the start of the remote file with a WWW request and logs
 * its text or the error. download performs a resumable download to the local file via
 * HttpResumableFileDownload, and getAssetBundleInfo lists a bundle's main asset and assets as
 * text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

/*
 * This is a class to test AssetBundles download.
 * I've made it for testing purpose only, 
 * because this functionality should be called from any class of your code.
 */
public class LoadAssetBundle : MonoBehaviour
{
	private const string host = "http://127.0.0.1:8080/001/";

    private static string assetBundleName = "Heroes";
    private string remoteFileName;
	private string localFileName;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(7, 7, 500, 100));
        GUILayout.Label("Remote file: " + remoteFileName);
        GUILayout.Label("Local file: " + localFileName);

        if (GUILayout.Button("Download"))
        {
            StartCoroutine(download0());
        }

        GUILayout.EndArea();
    }

    IEnumerator download0()
    {
        Hashtable headers = new Hashtable();
        // HTTP byte ranges are inclusive, so this asks for the first 1025 bytes.
        headers["Range"] = "bytes=0-1024";

        WWW www = new WWW(remoteFileName, null, headers);
        yield return www;
        if (www.error == null)
        {
            UnityEngine.Debug.Log("www.text: " + www.text);
        }
        else
        {
            UnityEngine.Debug.LogError(www.error);
        }
        yield return null;
    }


    IEnumerator download()
    {

        HttpResumableFileDownload fd = new HttpResumableFileDownload(remoteFileName, localFileName);

        // HttpResumableFileDownload reports failure through Exception, checked both after
        // construction and after the download finishes.
        if (fd.Exception != null)
        {
            UnityEngine.Debug.LogException(fd.Exception);
            yield break;
        }

        UnityEngine.Debug.Log(string.Format("remoteFileSize={0}", fd.RemoteFileSize));

        yield return StartCoroutine(fd.download());

        if (fd.Exception != null)
        {
            UnityEngine.Debug.LogException(fd.Exception);
        }
        else
        {
            UnityEngine.Debug.Log(string.Format("File downloaded. File size: {0}", fd.LocalFileSize));
        }
        yield return null;
    }

    private static string getAssetBundleInfo(AssetBundle ab)
    {
        StringBuilder info = new StringBuilder(777);
        info.Append("AssetBundle Info.");
        info.Append(" Main asset: ").Append(ab.mainAsset.name);
        info.Append(" Assets: ");
        // LoadAll loads every asset in the bundle so they can be counted and listed.
        UnityEngine.Object[] assets = ab.LoadAll();
        info.Append(assets.Length);
        foreach (UnityEngine.Object asset in assets)
        {
            info.Append('\n').Append(asset.name).Append(" [").Append(asset.GetType()).Append(']');
        }
        return info.ToString();
    }

    void Start()
    {
    }

    void Awake()
    {
        // Set in Awake so the names are ready before the first OnGUI draws them.
        remoteFileName = host + AssetBundleManager.getZipAssetBundleFileName(assetBundleName);
        localFileName = AssetBundleManager.getLocalDownloadFileName(assetBundleName);
    }
}
