/*
 * Builds the hero model for ScreenCharacter2 behind a wait panel. It clears the screen's object3d,
 * creates the hero through ScreenShopScene.createHero, unloads unused assets, hands the model back
 * and only then sets ready.
 */
using UnityEngine;
using System.Collections;

public class ScreenCharacter2Scene : SceneObjectWith3dModel
{
    IEnumerator Start()
    {
        //Wait panel - показ окна ожидания
        showWait();

        ScreenCharacter2.Instance.object3d = null; //берем 3d объект

        yield return StartCoroutine(ScreenShopScene.createHero(value => model = value));

        Resources.UnloadUnusedAssets(); //выгружаем неиспользуемые ресурсы
        ScreenCharacter2.Instance.object3d = model;

        hideWait(); //хайдим wait panel

        ready = true;
    }

    void Awake()
    {
        ready = false;
    }

    public static ScreenCharacter2Scene create()
    {
        var go = create(@"ScreenCharacter2Scene");
        return go != null ? (ScreenCharacter2Scene)go : null;
    }
}
