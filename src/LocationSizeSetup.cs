using UnityEngine;

/// <summary>
/// Sits on the object that holds NetworkManagerAsync and ScreenManager. Keeps the chat fonts and
/// the sprite atlases set on it, and the pixel size of the current screen layout.
/// </summary>
public class LocationSizeSetup : MonoBehaviour {
	public static LocationSizeSetup Instance { get; private set; }

	public Font chatFont480;
	public Font chatFont800;
	public Font chatFont800woSmiles;
	/// <summary>
	/// Atlases named by their sprite prefix, e.g. "a1" for "a1_bg".
	/// </summary>
	public UIAtlas[] atlases = new UIAtlas[0];
	/// <summary>
	/// Screen pixels per layout pixel of the GSize in use.
	/// </summary>
	public float pixelSize = 1f;

	void Awake() {
		Instance = this;
	}

	public void setSize(GSize gSize) {
		pixelSize = (float)ScreenUtils.screenHeight / gSize.getHeight();
	}

	/// <summary>
	/// The atlas holding a sprite, found by the sprite name's prefix; null when none is set.
	/// </summary>
	public UIAtlas getAtlas(string spriteName) {
		int i = spriteName == null ? -1 : spriteName.IndexOf('_');
		string prefix = i > 0 ? spriteName.Substring(0, i) : spriteName;
		foreach (UIAtlas atlas in atlases) {
			if (atlas != null && atlas.name == prefix) {
				return atlas;
			}
		}
		return null;
	}
}
