/*
 * Destroys its object once timeout Update calls have passed; the default of 10 ends it on the
 * eleventh frame.
 */
using UnityEngine;

public class DelayedDestroyer : MonoBehaviour
{
	public int timeout = 10;

	void Update(){
		timeout--;
		if(timeout < 0){
			Destroy(transform.gameObject);
		}
	}
}
