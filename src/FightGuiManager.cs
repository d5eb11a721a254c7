/*
 * Drives the fight screen's HUD: it fills the potion belt, hit bars, names, levels and shield
 * button held by a FightControl, and spawns floating effect numbers and icons beside each fighter.
 * setPacketContext and setFightControl supply the state the other methods read (fightStateManager,
 * packetContext, fightControl), so both must run before those methods are used. Start records the
 * screen size and the vertical start line for effects. showEffects stacks each new effect below
 * the previous one on the same side, remembered in lastEffectLeft and lastEffectRight.
 */
using System.Collections.Generic;
using UnityEngine;


public class FightGuiManager : MonoBehaviour
{

	public GameObject _parent;

	public GameObject vitalbarPrefab;
	public GameObject shieldPrefab;
	public GameObject slotPrefab;
	public GameObject namelabelLeftPrefab;
	public GameObject namelabelRightPrefab;
	public GameObject vitalbarLabelPrefab;
	public GameObject levelPrefab;
	public GameObject chatPrefab;
	public GameObject settingPrefab;

	private int vitalbarWidth;
	private int shieldWidth;
	public int[] sizeStart;
	public static int baseWidth;
	public static int baseHeight;

	private static float posYStart;
	private float posYLeft = posYStart;
	private float posYRight = posYStart;

	private GameObject leftName;
	private GameObject rightName;

	private UILabel leftLevelLabel;
	private UILabel rightLevelLabel;

	private GameObject vitalbarLeft;
	private UISlider vitalbarSliderLeft;
	private GameObject vitalbarLabelLeft;

	private GameObject vitalbarRight;
	private UISlider vitalbarSliderRight;
	private GameObject vitalbarLabelRight;

	private GameObject shield;
	private UILabel shieldLabel;

	private FightStateManager fightStateManager;

	private PacketContext packetContext;

	private EffectImageConstants effectImageConstants = new EffectImageConstants();

	/// <summary>
	/// Also caches the context's fightStateManager, which the shield and potion click handlers
	/// call.
	/// </summary>
	public void setPacketContext(PacketContext packetContext)
	{
		this.packetContext = packetContext;
		this.fightStateManager = packetContext.fightStateManager;
	}

	private float levelBoxHeght;

	private FightControl fightControl;

	private Style labelStyle;

	public void setFightControl(FightControl fightControl)
	{
		this.fightControl = fightControl;
		// Clearing first means repeated calls leave a single shield handler instead of stacking
		// duplicates.
		this.fightControl.shieldBtn.simpleBtn.onClick.Clear();
		EventDelegate.Add(this.fightControl.shieldBtn.simpleBtn.onClick, delegate
		{
			// fightStateManager is read when the click happens, not when the handler is added.
			fightStateManager.changeShield();
		});
	}

	// Use this for initialization
	void Start()
	{
		this._parent = GameObject.Find("fightPanel");
		FightGuiManager.baseWidth = ScreenUtils.screenWidth;
		FightGuiManager.baseHeight = ScreenUtils.screenHeight;
		// In a center-origin panel this is the bottom edge; a height of 720 gives -360, using
		// integer division.
		FightGuiManager.posYStart = -FightGuiManager.baseHeight / 2;

		// Style for the number labels that showEffects creates.
		this.labelStyle = StyleFactory.valueOf(FontManager.Instance.ChaparralPro_Bold.font, 30,
			"F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);

	}

	private void showPotsFightDetailsButton()
	{
		GameObject settingsGameObject = NGUITools.AddChild(_parent, settingPrefab);
		UISprite settingsBackgroundSprite = settingsGameObject.transform.FindChild("SettingsBackground").GetComponent<UISprite>();
		settingsBackgroundSprite.MakePixelPerfect();
		UISpriteData sprite = settingsBackgroundSprite.GetAtlasSprite();
		float a = ScaleUtils.scaledPosition(sprite.width);
		float b = ScaleUtils.scaledPosition(sprite.height);
		// The x value puts the button's right edge on the screen's right edge. The y value puts
		// its top edge at -levelBoxHeght.
		settingsGameObject.transform.localPosition = new Vector3(FightGuiManager.baseWidth / 2 - a / 2f, -this.levelBoxHeght - b / 2f, settingsGameObject.transform.localPosition.z);

		BoxCollider collider = settingsGameObject.GetComponent<BoxCollider>();
		// Sizes the click area to the scaled sprite so it matches what is drawn.
		collider.size = new Vector3(a, b, 0);

	}

	public void fillPots(List<PacketFightPotData> pots)
	{
		// Loops over belt slots, not over pots, so pots beyond the belt length are ignored. Slots
		// past pots.Count get the spacer sprite, an empty label and no tooltip.
		for (int position = 0; position < this.fightControl.beltControl.Length; position++)
		{
			ImageButton2Control i = this.fightControl.beltControl[position];
			bool has = position < pots.Count;
			NGUITools.SetActive(i.sprite2.gameObject, true);
			bool isCanUse = has && pots[position].isCanUse;
			i.sprite2.spriteName = has ? "a4_" + pots[position].imageName : "a2_spacer";
			// The atlas is looked up from the final sprite name, whether that is a potion or the
			// spacer.
			i.sprite2.atlas = LocationSizeSetup.Instance.getAtlas(i.sprite2.spriteName);

			i.sprite2.MakePixelPerfect();

			// A count is shown only for usable pots; an unusable pot keeps its icon but has no
			// label or click handler.
			i.label.text = isCanUse ? pots[position].count.ToString() : string.Empty;
			i.label.depth = 3;

			if (has)
			{
				UITooltipItem tooltip = NGUITools.AddMissingComponent<UITooltipItem>(i.gameObject);
				tooltip.text = "[F2CE3D]" + pots[position].name + "[-]" +
					"\n" + FormatUtils.hyper(pots[position].properties, "7ecff4");
				// The first time any pot tooltip shows, it marks the hint as seen, saves settings
				// and removes the help tooltip.
				tooltip.onShow = delegate ()
				{
					if (!Settings.isPotHintShowed())
					{
						Settings.setPotHintShowed();
						Settings.save();
						if (Settings.isPotHintShowed() && fightControl.toolTipHelp != null)
						{
							NGUITools.Destroy(fightControl.toolTipHelp.gameObject);
							fightControl.toolTipHelp = null;
						}
					}
				};

				// A per-iteration copy is needed because a for-loop variable is shared by all
				// closures. Without it, every handler would read the index after the loop ends.
				int pos = position;
				if (isCanUse)
				{
					i.button.addClickEvent(delegate
					{
						UnityEngine.Debug.Log(" click " + pots[pos].thingId);
						fightStateManager.usePot(pots[pos]);
					});
				}

			}
			else
			{
				UITooltipItem tooltip = i.gameObject.GetComponent<UITooltipItem>();
				if (tooltip != null)
				{
					NGUITools.Destroy(tooltip);
				}
			}
		}
	}

	public void setShieldCounter(int i)
	{
		fightControl.setShieldCounter(i);

	}

	public void setHits(bool left, int hits, int hitsMax)
	{
		if (left)
		{
			if (hitsMax > 0)
			{
				fightControl.progressBarLeft.slider.enabled = true;
				// For example, 30 hits of 120 gives 0.25 and the label "30 / 120". A hitsMax of
				// zero or less disables the bar instead of dividing by it.
				fightControl.progressBarLeft.slider.value = hits * 1f / hitsMax;
				fightControl.progressBarLeft.label.text = hits + " / " + hitsMax;
			}
			else
			{
				fightControl.progressBarLeft.slider.enabled = false;
				fightControl.progressBarLeft.label.text = string.Empty;
			}
		}
		else
		{
			if (hitsMax > 0)
			{
				fightControl.progressBarRight.slider.enabled = true;
				fightControl.progressBarRight.slider.value = hits * 1f / hitsMax;
				fightControl.progressBarRight.label.text = hits + " / " + hitsMax;
			}
			else
			{
				fightControl.progressBarRight.slider.enabled = false;
				fightControl.progressBarRight.label.text = string.Empty;
			}
		}
	}

	public void setShieldState(bool shieldVal)
	{
		if (shieldVal)
		{
			fightControl.shieldBtn.setSprite("a2_Block-on", "a2_Block-on");
		}
		else
		{
			fightControl.shieldBtn.setSprite("a2_Block-off", "a2_Block-off");
		}
	}

	public void setName(bool left, string name, int level)
	{
		if (left)
		{
			// A null or empty name clears both the name and the level on that side.
			if (name != null && name.Length > 0)
			{
				fightControl.labelLevelLeft.text = level.ToString();
				fightControl.labelNameLeft.text = name;
			}
			else
			{
				fightControl.labelNameLeft.text = string.Empty;
				fightControl.labelLevelLeft.text = string.Empty;
			}
		}
		else
		{
			if (name != null && name.Length > 0)
			{
				fightControl.labelNameRight.text = name;
				fightControl.labelLevelRight.text = level.ToString();
			}
			else
			{
				fightControl.labelNameRight.text = string.Empty;
				fightControl.labelLevelRight.text = string.Empty;
			}
		}
	}

	void Update()
	{
		// Each frame both side offsets advance by SPEED and are then capped at posYStart.
		this.posYLeft += EffectDestroyer.SPEED;
		this.posYRight += EffectDestroyer.SPEED;
		if (this.posYLeft > FightGuiManager.posYStart)
		{
			this.posYLeft = FightGuiManager.posYStart;
		}
		if (this.posYRight > FightGuiManager.posYStart)
		{
			this.posYRight = FightGuiManager.posYStart;
		}
	}

	/// <summary>
	/// The last effect spawned on each side; showEffects reads its position and size to place the
	/// next one below it.
	/// </summary>
	private GameObject lastEffectLeft;
	private GameObject lastEffectRight;

	public void showEffects(bool left, List<PacketFightEffectData> effects, int hits, int hitsMax)
	{
		// Values of hitsMax at or below -100 skip the hit-bar update and the defeat check.
		if (hitsMax > -100)
		{
			this.setHits(left, hits, hitsMax);
			if (hits == 0)
			{
				if (left)
				{
					// Only the left side triggers the defeat animation when hits reach zero;
					// hitsMax is passed into the AnimationData.
					packetContext.fightHeroManager.setKilledByEffect(true);

					packetContext.fightHeroManager.showAnimationsFirst(new AnimationData(AnimationDataType.ANIMATION, AnimationNames.ACTION_DEFEAT, AnimationNames.ACTION_DEFEAT, 0, hitsMax), null);
				}
			}
		}
		int ex = 0;
		if (left)
		{
			// Effects sit 10% of the width left or right of center: with a width of 1280 that is
			// -128 or 128.
			ex = -10 * FightGuiManager.baseWidth / 100;
		}
		else
		{
			ex = 10 * FightGuiManager.baseWidth / 100;
		}
		int layer = 0;

		foreach (PacketFightEffectData effect in effects)
		{
			float ey = FightGuiManager.posYStart;
			GameObject last = left ? this.lastEffectLeft : this.lastEffectRight;
			if (last != null)
			{
				ey = last.transform.localPosition.y;
				float lastHeight = 0;
				UILabel lastLabel = last.GetComponentInChildren<UILabel>();
				if (lastLabel != null)
				{
					lastHeight = lastLabel.localSize.y;
				}

				UISprite lastSprite = last.GetComponentInChildren<UISprite>();
				if (lastSprite != null)
				{
					float lastSHeight = ScaleUtils.scaledPosition(lastSprite.GetAtlasSprite().height);
					if (lastSHeight > lastHeight)
					{
						lastHeight = lastSHeight;
					}
				}

				ey -= lastHeight / 2 + 2 * LocationSizeSetup.Instance.pixelSize;
			}

			UIPanel ePanel = ScreenUtils.addPanel(_parent, "effect", 0);
			GameObject e = ePanel.gameObject;
			EffectDestroyer ec = e.AddComponent<EffectDestroyer>();
			// The timeout grows by the effect's index in this call, so a batch of three gets 5, 6
			// and 7.
			ec.timeout = 5;
			UISprite effectSprite = null;
			UILabel effectLabel = null;
			float effectLabelHeight = 0;
			float effectSpriteHeight = 0;

			ScreenFight.Instance.addPanel(ePanel);
			// The panel is registered with the fight screen and starts enabled only if that screen
			// is visible.
			ePanel.enabled = ScreenFight.Instance.isVisible();
			

			int w = 0;

			if (effect.value != 0)
			{
				// Clamps the display text: 12000 shows "9999+" and -12000 shows "-9999+". A value
				// of zero gets no label.
				string text = effect.value > 9999 ? "9999+" : effect.value < -9999 ? "-9999+" : effect.value.ToString();
				effectLabel = ScreenUtils.addLabel(e, "effect", labelStyle, text, UIWidget.Pivot.Center, 4);
				effectLabel.transform.localPosition = new Vector3(5 * LocationSizeSetup.Instance.pixelSize, 0);
				effectLabelHeight = effectLabel.localSize.y;
			}
			ec.timeout += layer;

			if (effect.imageId > 0)
			{
				string spriteName = effectImageConstants.getTexture(effect.imageId);
				UISprite spriteEffect = ScreenUtils.addSprite(e, "sprite", spriteName, UIWidget.Pivot.Center, 4);

				effectSprite = spriteEffect;

				effectSpriteHeight = ScaleUtils.scaledPosition(effectSprite.height);
			}
			// With both present, right and left pivots at the shared origin put the icon just left
			// of the number.
			if (effectSprite != null && effectLabel != null)
			{
				effectSprite.pivot = UIWidget.Pivot.Right;
				effectSprite.transform.localPosition = Vector3.zero;

				effectLabel.pivot = UIWidget.Pivot.Left;
				effectLabel.transform.localPosition = Vector3.zero;
			}

			layer++;

			ey -= Mathf.Max(effectLabelHeight, effectSpriteHeight) / 2;

			// Caps the position so no effect is placed above posYStart.
			if (ey > FightGuiManager.posYStart)
			{
				ey = FightGuiManager.posYStart;
			}
			e.transform.localPosition = new Vector3(ex + w, ey, 0);
			if (left)
			{
				// Remembered so the next effect on this side, in this call or a later one, stacks
				// beneath it.
				this.lastEffectLeft = e;
			}
			else
			{
				this.lastEffectRight = e;
			}
		}
	}
}
