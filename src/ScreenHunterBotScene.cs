using UnityEngine;
using System.Collections;

public class ScreenHunterBotScene : SceneObjectWith3dModel
{
    public int botId;
    public Vector3 pos;

    IEnumerator Start()
    {
        //Wait panel - показ окна ожидания
        showWait();

        ScreenHunterBot.Instance.object3d = null; //присваиваем объекту 3d

        GameObject prefab = null; //убираем старую модель и прочие объекты
        yield return StartCoroutine(ScreenManager.Instance.getEnemyPrefab(botId, value => prefab = value));

        // Kept at (100, 100, -100) for 0.3 s and one more frame before being moved to pos.
        model = (GameObject)Instantiate(prefab, new Vector3(100, 100, -100), Quaternion.identity); //помещаем в сцену скопированый объект
        model.name = "bot";

        Transform tr = model.transform;
        tr.rotation = Quaternion.AngleAxis(135, Vector3.up); //крутим его мордой к зрителю
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForEndOfFrame();
        tr.position = pos; //ставим на нужное место в кадре

        Resources.UnloadUnusedAssets(); //выгружаем неиспользуемые ресурсы
        ScreenHunterBot.Instance.object3d = model;

        hideWait(); // хайдим wait panel

        ready = true;
    }

    void Awake()
    {
        ready = false;
    }

    /// <summary>
    /// botId and pos are set before Start runs on a later frame, so Start sees them.
    /// </summary>
    public static ScreenHunterBotScene create(int botId, Vector3 pos)
    {
        var go = create(@"ScreenHunterBotScene");
        if (go != null)
        {
            var res = (ScreenHunterBotScene)go;
            res.botId = botId;
            res.pos = pos;
            return res;
        }
        return null;
    }
}
