using UnityEngine;

/// <summary>
/// Controls of the fight screen that the fight managers update: names, levels and health bars of
/// both fighters, the shield button with its counter, and the belt of pots. The fight screen
/// builds them and fills these fields.
/// </summary>
public class FightControl {
	/// <summary>
	/// A sprite button with a counter label.
	/// </summary>
	public class SimpleButton {
		public UIButton simpleBtn;
		public UISprite sprite;
		public UILabel label;
		public string pressedSprite;

		public void setSprite(string normal, string pressed) {
			sprite.spriteName = normal;
			pressedSprite = pressed;
		}
	}

	public UIPanel panel;
	public UILabel labelNameLeft;
	public UILabel labelNameRight;
	public UILabel labelLevelLeft;
	public UILabel labelLevelRight;
	public ProgressBarControl progressBarLeft;
	public ProgressBarControl progressBarRight;
	public SimpleButton shieldBtn;
	public ImageButton2Control[] beltControl = new ImageButton2Control[0];
	/// <summary>
	/// Hint over the belt, dropped once the first pot tooltip was shown.
	/// </summary>
	public UIWidget toolTipHelp;

	private bool active;
	private bool beltOn = true;

	public void setShieldCounter(int count) {
		if (shieldBtn != null && shieldBtn.label != null) {
			shieldBtn.label.text = count > 0 ? count.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// The player's turn: the shield and, unless turned off, the belt take clicks.
	/// </summary>
	public void activate() {
		active = true;
		update();
	}

	public void disactivate() {
		active = false;
		update();
	}

	public void setBeltOn() {
		beltOn = true;
		update();
	}

	public void setBeltOff() {
		beltOn = false;
		update();
	}

	private void update() {
		if (shieldBtn != null && shieldBtn.simpleBtn != null) {
			shieldBtn.simpleBtn.isEnabled = active;
		}
		foreach (ImageButton2Control b in beltControl) {
			if (b != null) {
				b.button.uiButton.isEnabled = active && beltOn;
			}
		}
	}
}
