/*
 * On Android, this builds the path of the main expansion file from the package name and version
 * code. If the file is missing, it downloads it over HTTP through a Java helper. It then loads the
 * file as an asset bundle and switches to the Start scene. Other platforms go straight to that
 * scene. Start fills in the path and UI sizes and then starts the loadAssetBundle coroutine, which
 * writes generalProgress for OnGUI to draw as a percentage. A failed load deletes the file and
 * starts the coroutine again, so download and load repeat until a load succeeds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;


public class AssetBundleDownloader : MonoBehaviour {

    /// <summary>
    /// Scene loaded once the package is ready, or loaded at once on any platform other than
    /// Android.
    /// </summary>
    private const String NEXT_SCENE = "Start";

    public Texture2D background;

    /// <summary>
    /// Distance in pixels from the bottom of the screen to the progress label, set by initUI.
    /// </summary>
    private float y;
    private GUIStyle style;

    private String packageName;
    private int packageVersion;
    private String mainObbPath;

    /// <summary>
    /// Combined progress from 0 to 1. When a download happens it fills 0 to 0.7 and the load fills
    /// the rest. A value of exactly 0 makes OnGUI show the label without a percentage.
    /// </summary>
    private float generalProgress;
    private bool downloadStarted;

    private void Start() {
        if (Application.platform != RuntimePlatform.Android) {
            Application.LoadLevel(NEXT_SCENE);
            return;
        }
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            AndroidJavaObject activityObject = unityPlayerClass.GetStatic<
            AndroidJavaObject>("currentActivity");
            packageName = activityObject.Call<String>("getPackageName");
            AndroidJavaObject packageManager = activityObject.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
            packageVersion = packageInfo.Get<int>("versionCode");
        }
        using (AndroidJavaClass environmentClass = new AndroidJavaClass("android.os.Environment")) {
            AndroidJavaObject directoryObject = environmentClass.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
            String androidDirectoryPath = directoryObject.Call<string>("getPath");
            // For example, storage path "/sdcard", package "a.b" and version 7 give
            // "/sdcard/Android/obb/a.b/main.7.a.b.obb".
            String obbDirectoryPath = String.Format("{0}/{1}/{2}", androidDirectoryPath, "Android/obb", packageName);
            mainObbPath = String.Format("{0}/main.{1}.{2}.obb", obbDirectoryPath, packageVersion, packageName);
        }
        initUI();
        StartCoroutine(loadAssetBundle());
    }

    private void initUI() {
        int sw = ScreenUtils.screenWidth, sh = ScreenUtils.screenHeight;
        float scale;
        // Screens larger than the G480 reference scale against G800 and place the label 80 scaled
        // pixels up; others scale against G480 and place it 100 up. Taking the smaller of the two
        // ratios keeps text sized to the tighter dimension: a screen twice the reference width but
        // equal in height gets scale 1.
        if (new GSize(sw, sh) > GSize.G480) {
            float wScale = 1f * sw / GSize.G800.getWidht();
            float hScale = 1f * sh / GSize.G800.getHeight();
            scale = Math.Min(wScale, hScale);
            y = 80f * scale;
        } else {
            float wScale = 1f * sw / GSize.G480.getWidht();
            float hScale = 1f * sh / GSize.G480.getHeight();
            scale = Math.Min(wScale, hScale);
            y = 100f * scale;
        }
        style = new GUIStyle {
            alignment = TextAnchor.UpperCenter,
            fontStyle = FontStyle.Bold,
            fontSize = (int)(26f * scale),
            normal = { textColor = new Color(0xE6 / 256f, 0xC0 / 256f, 69/256f) }
        };        
    }

    private void downloadMainObb() {
        // The URL holds the version code, so each app version fetches its own file.
        String mainObbURL = "http://assets.example:8080/assets/main_" + packageVersion + ".obb";
        using (AndroidJavaClass httpDownloaderClass = new AndroidJavaClass("com.zalvitro.unity3d.HttpDownloader")) {
            httpDownloaderClass.CallStatic("saveFileFromHttp", mainObbURL, mainObbPath);
        }
    }

    /// <summary>
    /// Opens a new Java class handle for each poll and disposes it, so no handle is kept between
    /// polls.
    /// </summary>
    private float updateDownloadProgress() {
        float progress;
        using (AndroidJavaClass httpDownloaderClass = new AndroidJavaClass("com.zalvitro.unity3d.HttpDownloader")) {
            progress = httpDownloaderClass.CallStatic<float>("progress");
        }
        return progress;
    }

    private IEnumerator loadAssetBundle() {
        // Checked once at the start; the result also decides how the progress bar is split between
        // download and load.
        bool download = !File.Exists(mainObbPath);
        Debug.Log("Obb exists: " + !download);
        if (download) {
            downloadMainObb();
            // The loop keeps going until the helper reports at least 1. The value logged and shown
            // is a second read taken after the check.
            while (updateDownloadProgress() < 1f) {
                float progress = updateDownloadProgress();
                Debug.Log("Download obb progress: " + progress);
                // A download at 0.5 shows as 0.35 overall.
                generalProgress = 0.7f * progress;
                yield return new WaitForSeconds(0.25f);
            }
        }
        Debug.Log("Start init obb: " + mainObbPath);
        // The local file is opened through a file URL with cache version 0. The using block
        // disposes the request after the scene switch or retry is started.
        using (WWW www = WWW.LoadFromCacheOrDownload("file://" + mainObbPath, 0)) {
            while (!www.isDone) {
                if (download) {
                    // After a download, a load at 0.5 shows as 0.7 + 0.15 = 0.85.
                    generalProgress = 0.7f + 0.3f * www.progress;
                } else {
                    // With no download, the load alone fills the whole bar.
                    generalProgress = www.progress;
                }
                yield return new WaitForSeconds(0.25f);
            }
            if (www.error == null) {
                Debug.Log("Obb initialized!");
                Application.LoadLevel(NEXT_SCENE);
            } else {
                Debug.Log("Init obb error: " + www.error);
                // A package that does not load is deleted and fetched again.
                File.Delete(mainObbPath);
                // The new run finds no file and downloads again. generalProgress is not reset, so
                // the bar keeps its last value until the new run reports.
                StartCoroutine(loadAssetBundle());
            }
        }
    }

    private void OnGUI() {
        // Background is redrawn every GUI event, scaled and cropped to fill the screen.
        GUI.DrawTexture(new Rect(0, 0, ScreenUtils.screenWidth, ScreenUtils.screenHeight), background, ScaleMode.ScaleAndCrop);
        // Exact zero check: true only before any progress has been written.
        if (generalProgress == 0f) {
            GUI.Label(new Rect(ScreenUtils.screenWidth / 2 - 50, ScreenUtils.screenHeight - y, 100, 50), "Загружаю ресурсы...", style);
        } else {
            GUI.Label(new Rect(ScreenUtils.screenWidth / 2 - 50, ScreenUtils.screenHeight - y, 100, 50), "Загружаю ресурсы: " + (int)(generalProgress * 100f) + "%", style);
        }
    }
}
