/*
 * Builds an NGUI panel that lists an item's fight bonuses, one row per stat, and keeps references
 * to the rows so they can be refreshed later. The constructor lays out the rows, calling
 * createFightEffect for each stat. A row is built only when the current value, or its difference
 * from the worn value, is nonzero, and each built row also gets a hidden diff strip from
 * createDiffLabel. Later, updateDiffLabels and hideDiffLabels show or hide those strips, and
 * updateFightEffects rewrites the returned labels from CharacterState. Each of these null-checks
 * the rows first, so a stat skipped at build time stays absent.
 */
using System.Collections.Generic;

using UnityEngine;

public class FightEffectsThingPanel {

	/// <summary>
	/// Holds one diff strip: root is the object that gets toggled, bg is the background line
	/// sprite, and label is the signed text.
	/// </summary>
	private class EffectEL {

		public GameObject root;
		public UILabel label;
		public GameObject bg;

		public EffectEL(GameObject root, GameObject bg, UILabel label) {

			this.root = root;
			this.bg = bg;
			this.label = label;
		}
	}

	/// <summary>
	/// This style is used for every label built here; updateStyle also copies its effect settings
	/// onto the style label.
	/// </summary>
	private Style fightEffectStyle;

	private UILabel styleLabel;

	/// <summary>
	/// These labels come back through createFightEffect's out parameter. Each is null when its row
	/// was not built or showed no worn difference.
	/// </summary>
	private UILabel hitmaxLabel;
	private UILabel lossesLabel;
	private UILabel attackLabel;
	private UILabel absorbentLabel;
	private UILabel protectionLabel;
	private UILabel critLabel;
	private UILabel blockLabel;

	/// <summary>
	/// Diff strips, one per built row, and null for rows that were skipped.
	/// </summary>
	EffectEL hitmaxDiffLabel;
	EffectEL lossesDiffLabel;
	EffectEL attackDiffLabel;
	EffectEL absorbentDiffLabel;
	EffectEL protectionDiffLabel;
	EffectEL critDiffLabel;
	EffectEL blockDiffLabel;

	/// <summary>
	/// Row values come from adaptorCurrent. adaptorWeared supplies comparison values, which are
	/// used only when its isValid() is true. bgW and bgH size each diff strip, and offsetX places
	/// the diff text against the row icon.
	/// </summary>
	public FightEffectsThingPanel(GameObject root, Style fightEffectStyle, int panelX, int panelY, int panelW, int panelH,
			UIWidget.Pivot pivot, float offsetX, int lineH, int bgW, int bgH, 
	        bool showStyle, bool showBackground, SCTAdaptor adaptorCurrent, SCTAdaptor adaptorWeared) {

		this.fightEffectStyle = fightEffectStyle;
		
		UIPanel pEffects = ScreenUtils.addPanel(root, "fightEffects", -1);
		pEffects.depth = 2;
		ScreenUtils.setPosition(pEffects.gameObject, pivot, new Vector3(panelX, panelY, 0));
		if (showBackground) {
			// The background is a sliced sprite of panel size with a bottom-left pivot, so rows
			// are placed by climbing from y = 0.
			ScreenUtils.addSlicedSprite(pEffects.gameObject, "a1_bg", "a1_shop_stats_bg", panelW, panelH, UIWidget.Pivot.BottomLeft, 0);
		}
		int lineDeltaY = 0;

		lineH = -lineH; // All the rest lines should be +- 
		GameObject entryRoot; 

		if (showStyle) {
			UILabel l = ScreenUtils.addLabel(pEffects.gameObject, "effectLabel", fightEffectStyle, Localization.Get("style"), 
			                                 UIWidget.Pivot.Left, 2);
			l.transform.localPosition = new Vector3(0, lineDeltaY, -1);

			// The value sits at 1.5 times the caption's width on the same line. updateStyle later
			// replaces this text with the character's style.
			styleLabel = ScreenUtils.addLabel(pEffects.gameObject, "diffLabel", fightEffectStyle, adaptorCurrent.type.style, UIWidget.Pivot.Left, 2);
			styleLabel.transform.localPosition = new Vector3(l.width * 1.5f, lineDeltaY, -1);

			// With lineH 30 (now -30), the style line adds half a step: lineDeltaY goes from 0 to
			// 15.
			lineDeltaY -= lineH / 2;
		}

		// Each stat row starts one step higher: 15 becomes 45 in the example. The step advances
		// only after a row is actually built, so skipped stats leave no gap.
		lineDeltaY -= lineH;
		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-health", 
		                                  adaptorCurrent.getBonusHitMax(), lineDeltaY, 
		                                  out hitmaxLabel, adaptorWeared.getBonusHitMax(), adaptorWeared.isValid());
		// A null entryRoot means both values were zero; that row gets no diff strip and no step.
		if (entryRoot != null) {
			hitmaxDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}

		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-damage", 
		                                  adaptorCurrent.getBonusLosses(), lineDeltaY, 
		                                  out lossesLabel, adaptorWeared.getBonusLosses(), adaptorWeared.isValid());
		if (entryRoot != null) {
			lossesDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}

		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-accuracy", 
		                                  adaptorCurrent.getBonusAttack(), lineDeltaY, 
		                                  out attackLabel, adaptorWeared.getBonusAttack(), adaptorWeared.isValid());
		if (entryRoot != null) {
			attackDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}

		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-armour", 
		                                  adaptorCurrent.getBonusAbsorbent(), lineDeltaY, 
		                                  out absorbentLabel, adaptorWeared.getBonusAbsorbent(), adaptorWeared.isValid());
		if (entryRoot != null) {
			absorbentDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}

		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-dodge", 
		                                  adaptorCurrent.getBonusProtection(), lineDeltaY, 
		                                  out protectionLabel, adaptorWeared.getBonusProtection(), adaptorWeared.isValid());
		if (entryRoot != null) {
			protectionDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}

		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-stunning", 
		                                  adaptorCurrent.getBonusCriticalStunning(), lineDeltaY, 
		                                  out critLabel, adaptorWeared.getBonusCriticalStunning(), adaptorWeared.isValid());
		if (entryRoot != null) {
			critDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}

		entryRoot = createFightEffect(pEffects.gameObject, "a1_fight-effect-block", 
		                                  adaptorCurrent.getBonusBlock(), lineDeltaY, 
		                                  out blockLabel, adaptorWeared.getBonusBlock(), adaptorWeared.isValid());
		if (entryRoot != null) {
			blockDiffLabel = createDiffLabel(pEffects.gameObject, entryRoot, lineDeltaY, bgW, bgH, offsetX);
			lineDeltaY -= lineH;
		}
	}

	/// <summary>
	/// When showValue2 is set, value2 becomes current minus worn: 12 and 8 give 4. The icon sits at
	/// (0, y) and the current value is anchored to its right. The difference label goes at a scaled
	/// x of 150 on that label's height, green for a gain and red for a loss. With both values zero,
	/// nothing is built and both results are null.
	/// </summary>
	private GameObject createFightEffect(GameObject root, string spriteName, int value, int y, out UILabel label, int value2, bool showValue2) {
		if (showValue2) {
			value2 = value - value2;
		}
		if (value != 0 || (showValue2 && value2 != 0)) {
			UISprite spEffect = ScreenUtils.addSprite(root, "effectSprite", spriteName, UIWidget.Pivot.BottomLeft, 2);
			GameObject rootEffect = spEffect.gameObject;
			rootEffect.transform.localPosition = new Vector3(0, y, -1);

			UILabel leftLabel = ScreenUtils.addLabel(root, "effectLabel", fightEffectStyle, getValStr(value), UIWidget.Pivot.Right, 2);
			ScreenUtils.addAnchor(leftLabel.gameObject, rootEffect, new Vector2(2, 0), UIAnchor.Side.Right);

			if (showValue2 && value2 != 0) {
				label = ScreenUtils.addLabel(root, "effectLabel", fightEffectStyle, getValStr(value2), UIWidget.Pivot.Right, 2);
				label.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(150), leftLabel.transform.localPosition.y, 0);
				if (value2 > 0) {
					label.color = Color.green;
				} else if (value2 < 0) {
					label.color = Color.red;
				}
			} else {
				// The row exists, but with no worn difference there is nothing for
				// updateFightEffects to write into.
				label = null;
			}
			return rootEffect;
		} else {
			label = null;
			return null;
		}
	}

	/// <summary>
	/// A negative value gets a space after the minus: -5 gives "- 5", 7 gives "+7", and 0 gives
	/// "0".
	/// </summary>
	private string getValStr(int val) {
		if (val < 0) {
			return "- " + (-val);
		} else if (val > 0) {
			return "+" + val;
		}
		return val.ToString();
	}

	/// <summary>
	/// Each strip has its own child root named "effect", so a single SetActive toggles the
	/// background and the text together. The line sprite sits at the row's height, and the empty
	/// label is anchored right of the row icon by offsetX. The strip starts inactive.
	/// </summary>
	private EffectEL createDiffLabel(GameObject root, GameObject go, int y, int w, int h, float offsetX) {
		GameObject rotRoot = NGUITools.AddChild(root);
		rotRoot.name = "effect";

		GameObject goSlice = ScreenUtils.addSlicedSprite(rotRoot, "a1_bg", "a1_shop_stats_line", w, h, UIWidget.Pivot.BottomLeft, 1).gameObject;
		goSlice.transform.localPosition = new Vector3(0, y, -1);

		UILabel labelDiff = ScreenUtils.addLabel(rotRoot, "diffLabel", fightEffectStyle, string.Empty, UIWidget.Pivot.Right, 2);
		ScreenUtils.addAnchor(labelDiff.gameObject, go, new Vector2(offsetX, 0), UIAnchor.Side.Right);

		NGUITools.SetActive(rotRoot, false);

		return new EffectEL(rotRoot, goSlice, labelDiff);
	}

	/// <summary>
	/// A row skipped at build time because its bonus values were zero has no diff field and is
	/// passed over.
	/// </summary>
	public void hideDiffLabels() {
		// Deactivating the root hides both the strip's background and its text.
		if (hitmaxDiffLabel != null) NGUITools.SetActive(hitmaxDiffLabel.root, false);
		if (lossesDiffLabel != null) NGUITools.SetActive(lossesDiffLabel.root, false);
		if (attackDiffLabel != null) NGUITools.SetActive(attackDiffLabel.root, false);
		if (absorbentDiffLabel != null) NGUITools.SetActive(absorbentDiffLabel.root, false);
		if (protectionDiffLabel != null) NGUITools.SetActive(protectionDiffLabel.root, false);
		if (critDiffLabel != null) NGUITools.SetActive(critDiffLabel.root, false);
		if (blockDiffLabel != null) NGUITools.SetActive(blockDiffLabel.root, false);
	}

	/// <summary>
	/// Compares a candidate item type with the first worn thing of the same usesType. If nothing is
	/// worn, or usesType is 8 and exactly one thing is worn, the candidate's raw bonuses are shown
	/// instead of differences. Example: a candidate bonusAttack of 10 against a worn 6 shows a
	/// green +4, and equal values hide the strip. Only stats whose rows were built at construction
	/// can show anything.
	/// </summary>
	public void updateDiffLabels(PacketThingType type) {
		CharacterState chstate = CharacterState.Instance;
		List<PacketThing> current = chstate.getThingByUsesTypeWeared(type.usesType);
		bool showStats;
		if (current.Count == 0 || (type.usesType == 8 && current.Count == 1)) {
			showStats = false;
		} else {
			showStats = true;
		}

		if (showStats) {
			// Only the first entry in the worn list is compared.
			PacketThingType cur = current[0].getThingType();
			showDiffLabel(hitmaxDiffLabel, type.bonusHitMax - cur.bonusHitMax);
			showDiffLabel(lossesDiffLabel, type.bonusLosses - cur.bonusLosses);

			showDiffLabel(attackDiffLabel, type.bonusAttack - cur.bonusAttack);
			showDiffLabel(absorbentDiffLabel, type.bonusAbsorbentLosses - cur.bonusAbsorbentLosses);
			showDiffLabel(protectionDiffLabel, type.bonusProtection - cur.bonusProtection);
			
			showDiffLabel(critDiffLabel, type.bonusCriticalStunning - cur.bonusCriticalStunning);
			showDiffLabel(blockDiffLabel, type.bonusBlock - cur.bonusBlock);
		} else {
			showDiffLabel(hitmaxDiffLabel, type.bonusHitMax);
			showDiffLabel(lossesDiffLabel, type.bonusLosses);
			
			showDiffLabel(attackDiffLabel, type.bonusAttack);
			showDiffLabel(absorbentDiffLabel, type.bonusAbsorbentLosses);
			showDiffLabel(protectionDiffLabel, type.bonusProtection);
			
			showDiffLabel(critDiffLabel, type.bonusCriticalStunning);
			showDiffLabel(blockDiffLabel, type.bonusBlock);
		}

	}

	/// <summary>
	/// Zero hides the whole row. Negative values keep the plain "-5" form, unlike getValStr's "-
	/// 5". A row skipped at build time (null) is passed over.
	/// </summary>
	private void showDiffLabel(EffectEL el, int value) {
		if (el == null) {
			return;
		}
		UILabel label = el.label;
		if (value > 0) {
			label.text = "+" + value;
			label.color = Color.green;
			NGUITools.SetActive(el.root, true);
		} else if (value < 0) {
			// Unlike getValStr, this keeps the plain "-5" form.
			label.text = value.ToString();
			label.color = Color.red;
			NGUITools.SetActive(el.root, true);
		} else {
			NGUITools.SetActive(el.root, false);
		}
	}

	/// <summary>
	/// Writes the character's totals into the labels set by createFightEffect; rows without a
	/// shown difference have none (null) and are passed over.
	/// </summary>
	public void updateFightEffects() {
		CharacterState cs = CharacterState.Instance;

		if (blockLabel != null) blockLabel.text = "" + cs.block;
		// Ranges are written as "min..max", for example "3..7".
		if (critLabel != null) critLabel.text = "" + cs.critMin +".." + cs.critMax;

		if (protectionLabel != null) protectionLabel.text = "" + cs.protectionMin + ".." + cs.protectionMax;

		if (absorbentLabel != null) absorbentLabel.text = "" + cs.absorbent; 

		if (attackLabel != null) attackLabel.text = "" + cs.attackMin + ".." + cs.attackMax;

		if (lossesLabel != null) lossesLabel.text = "" + cs.lossesMin + ".." + cs.lossesMax;

		if (hitmaxLabel != null) hitmaxLabel.text = "" + cs.hitmax; 

		// The style line exists only when the panel was built with showStyle.
		if (styleLabel != null) {
			updateStyle();
		}
	}

	/// <summary>
	/// Picks the name and colour. No style gives localized "style_none" in white, and a broken
	/// style gives "style_broken" in grey. Otherwise the style's own name is used, with its int
	/// colour converted by FormatUtils.toColor.
	/// </summary>
	private void updateStyle() {
		string styleName;
		Color styleColor;
		CharacterState.Style style = CharacterState.Instance.getStyle();
		if (style == null) {
			styleName = Localization.Get("style_none");
			styleColor = Color.white;
		} else {
			if (style.Broken) {
				styleName = Localization.Get("style_broken");
				styleColor = Color.grey;
			} else {
				styleName = style.Name;
				styleColor = FormatUtils.toColor(style.Color);
			}
		}

		// A colour that converts to exactly black gets no label effect; any other colour takes the
		// panel style's effect, effect colour and distance.
		if (Color.black == styleColor) {
			styleLabel.effectStyle = UILabel.Effect.None;
		} else {
			styleLabel.effectStyle = fightEffectStyle.effect;
			styleLabel.effectColor = fightEffectStyle.effectColor;
			styleLabel.effectDistance = fightEffectStyle.effectDistance;
		}

		styleLabel.text = styleName;
		styleLabel.color = styleColor;
	}
}
