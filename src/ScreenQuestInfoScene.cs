/*
 * Loads the quest giver model chosen by id from its asset bundle and places it for ScreenQuestInfo
 * while a wait panel is shown. ready is set after the model is handed over and the voice clip is
 * started.
 */
using UnityEngine;
using System.Collections;

public class ScreenQuestInfoScene : SceneObjectWith3dModel
{
    public int id;

    IEnumerator Start()
    {

        //Wait panel - показ окна ожидания
        showWait();

        ScreenQuestInfo.Instance.object3d = null; //берем 3d объект

        float res = ScreenUtils.screenAspectRatio();
        // Only an aspect ratio exactly equal to 1.33f selects the second position; every other
        // value uses the first.
        Vector3 pos = (res != 1.33f) ?
            new Vector3(-1.14f, -2.32f, 2.5f) : new Vector3(-0.95f, -2.3f, 2.5f);

        // Out-of-range ids fall back to 0; for example, id 5 with three quest givers loads entry
        // 0.
        if ((id < 0) || (id >= ScreenManager.Instance.questGivers.Length))
        {
            id = 0;
        }

		var assetBundleName = ScreenManager.Instance.questGivers[id];
		var isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		var ab = AssetBundleManager.create(assetBundleName, isHvAsset);
		if (isHvAsset)
		{
			yield return StartCoroutine(AssetBundleManager.setTexturesToMaterials(assetBundleName, ab));
		}

		var req = ab.LoadAsync(assetBundleName, typeof(GameObject));

		while (!req.isDone)
		{
			yield return null;
		}

        model = Instantiate(req.asset, pos, Quaternion.AngleAxis(180, Vector3.up)) as GameObject; //помещаем в сцену скопированый объект
		model.name = "questgiver";
		// Unload(false) releases the bundle while the instantiated model stays in the scene.
		ab.Unload(false);

        Audio.play(@"mobattle_vo_01", true);

		Resources.UnloadUnusedAssets();
        ScreenQuestInfo.Instance.object3d = model;

	    yield return null;

        hideWait(); //хайдим wait panel

        ready = true;
    }

    void Awake()
    {
        ready = false;
    }

    public static ScreenQuestInfoScene create(int id)
    {
        var go = create(@"ScreenQuestInfoScene");
        if (go != null)
        {
            var res = (ScreenQuestInfoScene)go;
            res.id = id;
            return res;
        }
        return null;
    }
}
