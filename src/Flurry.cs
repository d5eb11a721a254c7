/*
 * Opens an analytics session with the key field when the object starts and ends it when the object
 * is destroyed.
 */
using UnityEngine;

public class Flurry : MonoBehaviour
{
	private string FLURRY_API = "YOUR_FLURRY_API_KEY";
	// Use this for initialization
	void Start ()
	{
		FlurryAgent.Instance.onStartSession (FLURRY_API);
	}

	void OnDestroy () {
		FlurryAgent.Instance.onEndSession();
	}
}
