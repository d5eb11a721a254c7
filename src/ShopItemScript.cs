/*
 * Holds the Inspector-assigned widgets of one shop item and prepares them for display. On Awake it
 * sizes several sprites to their pixel size and refits the buy and sell buttons' colliders. It
 * then copies font sizes from the styles on ScreenShop.Instance onto the labels. disableButtonBuy
 * and activateButtonBuy switch the buy button between a grey, non-clickable state and a clickable,
 * scaling one.
 */
using UnityEngine;

public class ShopItemScript : MonoBehaviour {
		
	public Transform info;

	public UISprite infoBg;
	
	public UISprite infoSlot;

	public UILabel infoLabel;
	
	public UISprite infoImage;

	public OnClickAction infoAction;
	
	public BoxCollider itemCollider;
	
	public UIDragScrollView dragScrollView;
	
	//animated
	public Transform outfitItemButton;
	
	//outfit basket
	public UISprite outfitBg;
	
	public UISprite outfitRepair;
	public UISprite outfitSell;
	public Transform outfitSellButton;
	public UISprite outfitSellSprite;
	public OnClickAction outfitSellAction;
	
	//outfit card info
	public Transform outfitBuy;
	public UISprite outfitBuySprite;
	public UILabel outfitBuyLabel;
	public OnClickAction outfitBuyAction;
	public UIButtonScale buyScale;

	public UILabel outfitName;

	public UILabel outfitStyle;
	public UILabel outfitStyleValue;
	public UIAnchor outfitStyleValueAnchor;

	public UILabel outfitLevel;
	public UILabel outfitLevelValue;
	public UIAnchor outfitLevelValueAnchor;
	
	public UILabel outfitDurability;
	public UILabel outfitDurabilityValue;
	public UIAnchor outfitDurabilityValueAnchor;
	
	public UILabel outfitQuantity;
	public UILabel outfitQuantityValue;
	public UIAnchor outfitQuantityValueAnchor;

	public UILabel outfitPrice;
	
	public OnClickAction outfitAction;	
	public BoxCollider outfitCollider;
	public UIDragScrollView outfitDragScrollView;

	void Awake()
	{
		infoSlot.MakePixelPerfect();
		// ScreenShop.Instance must already exist when this Awake runs, because every font size
		// below is read from its styles.
		infoLabel.fontSize = ScreenShop.Instance.infoStyle.fontSize;
		
		outfitRepair.MakePixelPerfect();
		
		outfitSell.MakePixelPerfect();
		
		outfitBuySprite.MakePixelPerfect();		
		// Runs after MakePixelPerfect so the collider matches the sprite's new size.
		NGUITools.UpdateWidgetCollider( outfitBuy.gameObject);
		
		outfitSellSprite.MakePixelPerfect();		
		NGUITools.UpdateWidgetCollider( outfitSellButton.gameObject);	
		
		//price
		outfitBuyLabel.fontSize = ScreenShop.Instance.sellStyle.fontSize;

		outfitName.fontSize = ScreenShop.Instance.nameStyle.fontSize;

		// Each caption and its value label share the outfitStyle font size, so the pairs stay the
		// same height.
		outfitStyle.fontSize = ScreenShop.Instance.outfitStyle.fontSize;
		outfitStyleValue.fontSize = ScreenShop.Instance.outfitStyle.fontSize;

		outfitLevel.fontSize = ScreenShop.Instance.outfitStyle.fontSize;
		outfitLevelValue.fontSize = ScreenShop.Instance.outfitStyle.fontSize;

		outfitDurability.fontSize = ScreenShop.Instance.outfitStyle.fontSize;
		outfitDurabilityValue.fontSize = ScreenShop.Instance.outfitStyle.fontSize;
		
		outfitQuantity.fontSize = ScreenShop.Instance.outfitStyle.fontSize;
		outfitQuantityValue.fontSize = ScreenShop.Instance.outfitStyle.fontSize;		

		outfitPrice.fontSize = ScreenShop.Instance.moneyStyle.fontSize;
		
		outfitPrice.text = Localization.Get("price")+" : ";
		
	}
	
	/// <summary>
	/// Disables the button buy.
	/// </summary>
	public void disableButtonBuy()
	{
		buyScale.enabled = false;
		// activateButtonBuy re-enables the component but does not restore action, so a caller that
		// needs the click handler must assign it again.
		outfitBuyAction.action = null;
		outfitBuyAction.enabled = false;
		
		UISprite sprite = outfitBuySprite;
		sprite.color = ScreenUtils.DISABLE_COLOR;
		// While disabled, the sprite stays visible in the disable tint at 0.75 alpha.
		sprite.alpha = 0.75f;		
	}
	
	/// <summary>
	/// Activates the button buy.
	/// </summary>
	public void activateButtonBuy()
	{
		// Turning the scale back on restores the press feedback that disableButtonBuy switched
		// off.
		buyScale.enabled = true;
		outfitBuyAction.enabled = true;
		
		UISprite sprite = outfitBuySprite;
		// In the active state the sprite is fully transparent, unlike the 0.75 alpha used when
		// disabled.
		sprite.alpha = 0;
		sprite.color = Color.white;
	}

}
