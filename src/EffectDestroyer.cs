/*
 * Floats an effect upward at SPEED units per second for timeout seconds, then removes its UIPanel
 * from the fight screen and destroys the object.
 */
using System;
using UnityEngine;

public class EffectDestroyer : MonoBehaviour
{
	private long timeDestroy = 0;
	private Transform tr = null;

	public static readonly float SPEED = 0.25f;
	public double timeout = 5.0;

	void Start(){
		destroy();
	}

	void LateUpdate(){
		// Zero means no deadline is set, so the effect stays still; it is set back to zero after
		// the destroy so the removal runs only once.
		if(timeDestroy == 0){
			return;
		}
		if(DateTime.Now.Ticks > timeDestroy){
			ScreenFight.Instance.removePanel(GetComponent<UIPanel>());
			Destroy(tr.gameObject);
			timeDestroy = 0;
		}else{
			tr.position = new Vector3(tr.position.x, tr.position.y + SPEED * Time.deltaTime, tr.position.z);
		}
	}

	public void destroy(){
		timeDestroy = DateTime.Now.AddSeconds(timeout).Ticks;
	}

	void Awake(){
		tr = transform;
	}
}
