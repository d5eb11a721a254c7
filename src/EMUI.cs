/*
 * Keeps a single EMUI whose UIRoot is exposed statically, and reports ready only after the
 * ResourceLoading object, if one is found, has finished, both at start and after resuming from a
 * pause.
 */
using System.Collections;
using UnityEngine;

public class EMUI : EpicMightMonoBehaviour
{
    public const string rootName = "UI Root 2D Resources";
	
    private static EMUI instance;

    private UIRoot root;

	public static UIRoot Root
	{
		get
		{
			return instance.root;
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
			yield return StartCoroutine(waitResourceLoading());
			ready = true;
		}
	}

	IEnumerator waitResourceLoading()
	{
		ResourceLoading rl = ResourceLoading.find();
		while ((rl != null) && !rl.IsReady)
		{
			yield return null;
		}
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(waitResourceLoading());
		ready = true;
	}
	
	void Awake()
	{
		ready = false;
		// The first Awake claims the instance; a later duplicate removes only its own component,
		// not its GameObject.
		if (instance == null)
		{
			instance = this;
			root = GetComponent<UIRoot>();
		}
		else
		{
			Destroy(this);
		}
	}

    public static EMUI find()
    {
        return find<EMUI>(rootName);
    }
}
