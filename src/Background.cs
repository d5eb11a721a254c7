/*
 * Fits a UITexture to the screen and fades its parent UIPanel in and out. Awake hides the panel.
 * Start waits for the UI root to be ready, sizes the texture, fades it in and only then sets
 * ready. Resuming from a pause resizes the texture again, hide fades the panel out, and assigning
 * a non-null Texture resizes it for the new image.
 */
using UnityEngine;
using System.Collections;

public class Background : EpicMightMonoBehaviour
{
	/// <summary>
	/// Alpha change per frame in show and hide: a full fade from 0 takes 34 frames, because 33
	/// steps reach 0.99 and the 34th is clamped to 1.
	/// </summary>
	private const float step = 0.03f;

	private UITexture texture;
	private UIPanel panel;

	public Texture Texture
	{
		get
		{
			return texture.mainTexture;
		}
		set
		{
			texture.mainTexture = value;
			if (value != null)
			{
				scaleTexture();
			}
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
			yield return StartCoroutine(init());

            // After a resume, ready is true only if the fade-in has completed; without a panel
            // there is nothing to wait for.
            if (panel != null)
                ready = panel.alpha == 1;
            else
                ready = true;
		}
	}

	IEnumerator init()
	{
		var root = EMUI.find();
		while (!root.IsReady)
		{
			yield return null;
		}

		scaleTexture();
	}

	private void scaleTexture()
	{
		var tex = texture.mainTexture;

		if (tex != null)
		{
            float scale = ScreenTools.getTextureScale(tex.width, tex.height, Screen.width, Screen.height);

			if (EMUI.Root != null)
			{
				scale *= EMUI.Root.pixelSizeAdjustment;
			}

			//Мелкие расхождения по пикселям (на 1 или 2 пикселя, но видно полоску) возникают при присваивании дробных размеров для текстуры.
			//Если их округлить до целых, то все встает на свои места.
			int w = Mathf.RoundToInt(tex.width * scale);
			int h = Mathf.RoundToInt(tex.height * scale);

			// Sizes are written only when they differ. For example, a 1024-pixel-wide texture at
			// scale 1.2 gives 1228.8, which rounds to 1229, and a width already at 1229 is left
			// alone.
			if (texture.width != w)
			{
				texture.width = w;
			}

			if (texture.height != h)
			{
				texture.height = h;
			}
		}
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(init());
		yield return StartCoroutine(show());
		ready = true;
	}

	IEnumerator show()
	{
		if (panel == null)
		{
			yield break;
		}

		float a = panel.alpha;

		while (a < 1)
		{
			a += step;

			if (a > 1)
			{
				a = 1;
			}

			panel.alpha = a;
            yield return null;
		}
	}

    public IEnumerator hide()
	{
		if (panel == null)
		{
			yield break;
		}

		float a = panel.alpha;

		while (a > 0)
		{
			a -= step;

			if (a < 0)
			{
				a = 0;
			}

			panel.alpha = a;
            yield return null;
		}
	}

	void Awake()
	{
		ready = false;

		texture = GetComponent<UITexture>();
		panel = NGUITools.FindInParents<UIPanel>(texture.transform);

		if (panel != null)
		{
			panel.alpha = 0;
		}
	}
}
