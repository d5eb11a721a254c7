using UnityEngine;

/// <summary>
/// Spins the object about Z at 50 degrees per second, clockwise when viewed down the Z axis.
/// </summary>
public class RotateByZ : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0,0,-50*Time.deltaTime);
	}
}
