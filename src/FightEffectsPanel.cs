/*
 * Builds a panel of seven fight-effect rows under root and fills each row's total from
 * CharacterState. Each row is a sprite with its total label, plus a hidden diff row. The arrays
 * labels, diffRoots and diffLabels follow the order of sprites, and bonuses returns its values in
 * that same order, so index i names the same effect everywhere. updateDiffLabels shows how a shop
 * type compares with the worn thing, and hideDiffLabels hides those rows again and refreshes the
 * totals.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The character's seven fight effects, one row each with the total from CharacterState, and a
/// hidden diff row per effect that shows how a chosen shop thing compares with the worn one.
/// </summary>
public class FightEffectsPanel {
	private static readonly string[] sprites = {
		"a1_fight-effect-health", "a1_fight-effect-damage", "a1_fight-effect-accuracy", "a1_fight-effect-armour",
		"a1_fight-effect-dodge", "a1_fight-effect-stunning", "a1_fight-effect-block"
	};

	private Style style;
	/// <summary>
	/// Stays null when showStyle is false, and updateFightEffects then skips the style line.
	/// </summary>
	private UILabel styleLabel;
	private UILabel[] labels = new UILabel[7];
	private GameObject[] diffRoots = new GameObject[7];
	private UILabel[] diffLabels = new UILabel[7];

	public FightEffectsPanel(GameObject root, Style style, int panelX, int panelY, int panelW, int panelH,
			UIWidget.Pivot pivot, float offsetX, int lineH, int bgW, int bgH, bool showStyle, bool showBackground) {
		this.style = style;
		UIPanel pEffects = ScreenUtils.addPanel(root, "fightEffects", -1);
		pEffects.depth = 2;
		ScreenUtils.setPosition(pEffects.gameObject, pivot, new Vector3(panelX, panelY, 0));
		if (showBackground) {
			ScreenUtils.addSlicedSprite(pEffects.gameObject, "a1_bg", "a1_shop_stats_bg", panelW, panelH, UIWidget.Pivot.BottomLeft, 0);
		}
		// Rows go up from the bottom-left pivot; lineH comes in negative.
		int y = 0;
		if (showStyle) {
			UILabel l = ScreenUtils.addLabel(pEffects.gameObject, "effectLabel", style, Localization.Get("style"), UIWidget.Pivot.Left, 2);
			l.transform.localPosition = new Vector3(0, y, -1);
			styleLabel = ScreenUtils.addLabel(pEffects.gameObject, "diffLabel", style, string.Empty, UIWidget.Pivot.Left, 2);
			// The value label goes on the caption's line, at one and a half times the caption's
			// width.
			styleLabel.transform.localPosition = new Vector3(l.width * 1.5f, y, -1);
			// With lineH at -20, the style line sits at 0 and this half step moves y to 10, so the
			// first effect row lands at 30.
			y -= lineH / 2;
		}
		for (int i = 0; i < sprites.Length; i++) {
			y -= lineH;
			GameObject sprite = ScreenUtils.addSprite(pEffects.gameObject, "effectSprite", sprites[i], UIWidget.Pivot.BottomLeft, 2).gameObject;
			sprite.transform.localPosition = new Vector3(0, y, -1);
			labels[i] = ScreenUtils.addLabel(pEffects.gameObject, "effectLabel", style, string.Empty, UIWidget.Pivot.Left, 2);
			ScreenUtils.addAnchor(labels[i].gameObject, sprite, new Vector2(2, 0), UIAnchor.Side.Right);

			diffRoots[i] = NGUITools.AddChild(pEffects.gameObject);
			diffRoots[i].name = "effect";
			ScreenUtils.addSlicedSprite(diffRoots[i], "a1_bg", "a1_shop_stats_line", bgW, bgH, UIWidget.Pivot.BottomLeft, 1)
				.transform.localPosition = new Vector3(0, y, -1);
			diffLabels[i] = ScreenUtils.addLabel(diffRoots[i], "diffLabel", style, string.Empty, UIWidget.Pivot.Right, 2);
			// The diff label is right-pivoted and anchored offsetX to the right of the sprite, so
			// its text ends at that point.
			ScreenUtils.addAnchor(diffLabels[i].gameObject, sprite, new Vector2(offsetX, 0), UIAnchor.Side.Right);
			// Diff rows start hidden, and only updateDiffLabels turns them on.
			NGUITools.SetActive(diffRoots[i], false);
		}
		updateFightEffects();
	}

	private void updateFightEffects() {
		CharacterState cs = CharacterState.Instance;
		labels[0].text = "" + cs.hitmax;
		labels[1].text = cs.lossesMin + ".." + cs.lossesMax;
		labels[2].text = cs.attackMin + ".." + cs.attackMax;
		labels[3].text = "" + cs.absorbent;
		labels[4].text = cs.protectionMin + ".." + cs.protectionMax;
		labels[5].text = cs.critMin + ".." + cs.critMax;
		labels[6].text = "" + cs.block;
		if (styleLabel != null) {
			CharacterState.Style s = cs.getStyle();
			// No style shows the "style_none" text in white, a broken one shows "style_broken" in
			// grey, and otherwise the style's name is shown in its own colour.
			styleLabel.text = s == null ? Localization.Get("style_none") : s.Broken ? Localization.Get("style_broken") : s.Name;
			styleLabel.color = s == null ? Color.white : s.Broken ? Color.grey : FormatUtils.toColor(s.Color);
		}
	}

	private static int[] bonuses(PacketThingType t) {
		return new int[] {t.bonusHitMax, t.bonusLosses, t.bonusAttack, t.bonusAbsorbentLosses, t.bonusProtection,
			t.bonusCriticalStunning, t.bonusBlock};
	}

	public void hideDiffLabels() {
		foreach (GameObject root in diffRoots) {
			NGUITools.SetActive(root, false);
		}
		updateFightEffects();
	}

	/// <summary>
	/// Shows the type's bonuses less those of the worn thing of its kind (all of them when none is
	/// worn, or when one of two rings is free); zero rows stay hidden.
	/// </summary>
	public void updateDiffLabels(PacketThingType type) {
		List<PacketThing> worn = CharacterState.Instance.getThingByUsesTypeWeared(type.usesType);
		int[] values = bonuses(type);
		// The worn thing's bonuses are subtracted unless nothing is worn or the type is a ring
		// with just one ring worn. With two rings worn, the comparison is against worn[0].
		if (worn.Count > 0 && !(type.usesType == (int)PacketThingType.UsesType.RING && worn.Count == 1)) {
			int[] current = bonuses(worn[0].getThingType());
			for (int i = 0; i < values.Length; i++) {
				values[i] -= current[i];
			}
		}
		for (int i = 0; i < values.Length; i++) {
			// An attack of 5 against a worn 3 reads "+2" in green, and 3 against 5 reads "-2" in
			// red. An equal bonus gives 0, which hides the row.
			diffLabels[i].text = values[i] > 0 ? "+" + values[i] : values[i].ToString();
			diffLabels[i].color = values[i] > 0 ? Color.green : Color.red;
			NGUITools.SetActive(diffRoots[i], values[i] != 0);
		}
	}
}
