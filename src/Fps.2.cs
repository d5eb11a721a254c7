/*
 * Shows the frame rate as a GUI label at x,y, recomputed from a single frame's delta time once
 * every 27 frames.
 */
using UnityEngine;

public class Fps : MonoBehaviour {
	private int fps=0;
	private string fps_str = string.Empty;
	private int refresh = 25;
	public int x,y;
	
	void Update()
	{
		if(fps++>refresh)
		{
			fps = 0;
			fps_str = "fps: "+ Mathf.FloorToInt(1/Time.deltaTime);			
		}
	}
	
	void OnGUI(){
		GUI.Label(new Rect(x,y,60,40), fps_str);						
	}	
	
}
