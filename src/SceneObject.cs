/*
 * Base for scene helpers built from prefabs under Prefabs/Scenes in Resources. createGameObject
 * destroys any object already named GAME_OBJECT_NAME, instantiates the named prefab under that
 * name, and create returns its SceneObject component. destroy removes the current object through
 * the same name lookup.
 */
using UnityEngine;

public class SceneObject : EpicMightMonoBehaviour
{
    protected const string GAME_OBJECT_NAME = "SceneObject"; //имя GameObject'а

    protected const string PREFABS_PATH = "Prefabs/Scenes/";

    protected static GameObject createGameObject(string prefabName)
    {
        destroy(); //убираем старый Object

        //поиск префаба
        GameObject prefab = Resources.Load<GameObject>(PREFABS_PATH + prefabName);
        GameObject res = null;

        // A missing prefab is logged and gives null, which create passes on as a null result.
        if (prefab != null)
        {
            res = (GameObject)Instantiate(prefab);
            res.name = GAME_OBJECT_NAME;
        }
        else
        {
            Debug.LogError(string.Format("Can't load scene prefab {0}.", prefabName));
        }

        return res;
    }

    protected static SceneObject create(string prefabName)
    {
        var go = createGameObject(prefabName);
        return go != null ? go.GetComponent<SceneObject>() : null;
    }

    public static void destroy()
    {
        GameObject curObj = GameObject.Find(GAME_OBJECT_NAME);
        if (curObj != null)
        {
            Destroy(curObj);
        }
    }
}
