using UnityEngine;
using System.Collections;

public class ScreenShopScene : SceneObjectWith3dModel
{
    private static Vector3 object3dPosStart = new Vector3(-100.5f, -1f, 2.73f); //стандартное положение в сцене

    IEnumerator Start()
    {
        //Wait panel - показ окна ожидания
        showWait();

        //убираем старую модель и прочие объекты
        ScreenShop.Instance.object3d = null;

        yield return StartCoroutine(createHero(value => model = value));

        Resources.UnloadUnusedAssets(); //выгружаем неиспользуемые ресурсы
        ScreenShop.Instance.object3d = model;

        hideWait(); //хайдим wait panel

        ready = true;
    }

    //копируем модель из префаба, помещаем модель в сцену
    public static IEnumerator createHero(System.Action<GameObject> aGameObject)
    {
        // Static and driven with MoveNext, so ScreenCharacter2Scene can run it inside its own
        // coroutine without StartCoroutine. Loads the current character's prefab, waits for the
        // main animation to play, then applies armour.
        GameObject prefab = null;
        IEnumerator e = ScreenManager.Instance.getHeroPrefab(
            UserState.Instance.CharacterId,
            value =>
            {
                prefab = value;
            }); //берем префаб игрока
        while (e.MoveNext())
        {
            yield return e.Current;
        }

        GameObject result = (GameObject)Instantiate(prefab, object3dPosStart, Quaternion.identity);
		// The caller gets the object before setup finishes, so its model field is set even while
		// setup is still running.
		aGameObject(result);
        result.name = "hero";
        result.transform.rotation = Quaternion.AngleAxis(180, Vector3.up); //крутим его мордой к зрителю
        var trm = result.GetComponent<Transformation>();

        while (!trm.Main.animation.isPlaying) //никакая оптимизация не поможет, т.к. надо дождаться пока анимация запустится
        {
            yield return null;
        }

		int[] armour = null;
		bool[] transparent = null;
		ScreenParent.getModelArmour(null, out armour, out transparent);
		e = ScreenParent.setupHero(result, armour, transparent, @"idle_shop", Vector3.zero, false);
		while (e.MoveNext())
		{
			yield return e.Current;
		}
    }

    void Awake()
    {
        ready = false;
        model = null;
    }

    public static ScreenShopScene create()
    {
        var go = create(@"ScreenShopScene");
        return go != null ? (ScreenShopScene)go : null;
    }
}
