/*
 * Measures frame rate over fixed windows and notifies subscribers after each window. Env
 * subscribes through onFPS and restarts the window with setUpdateInterval.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class FPS : MonoBehaviour
{
	public delegate void OnFPS();

	public GUIText fpsText;
	public float updateInterval = 0.5f;

	private float accum;
	private int frames;
	private float timeleft;
	private int fps;
	private OnFPS jt;

	public event OnFPS onFPS
	{
		add
		{
			jt += value;
		}
		remove
		{
			jt -= value;
		}
	}

	public int Fps
	{
		get
		{
			return fps;
		}
	}

	public void setUpdateInterval(float val)
	{
		updateInterval = val;
		timeleft = updateInterval;
		accum = 0;
		frames = 0;
	}
	
	private void Update()
	{
		timeleft -= Time.deltaTime;
		// Averages the rate of each frame scaled by timeScale: frames of 0.02 s and 0.025 s at
		// timeScale 1 add 50 and 40, so Fps becomes 45.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeleft <= 0.0)
		{
			fps = Mathf.FloorToInt(accum / frames);
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
			if (jt != null)
			{
				jt();
			}
		}
	}

	private void Start()
	{
		// Fires once on start, when Fps is still 0.
		if (jt != null)
		{
			jt();
		}
	}

	private void Awake()
	{
		fps = 0;
		timeleft = updateInterval;
		jt += () =>
		{
			if (fpsText != null)
			{
				string format = string.Format("FPS: {0}", fps);
				fpsText.text = format;
			}
		};
	}
}
