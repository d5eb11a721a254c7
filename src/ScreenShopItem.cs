/*
 * Builds a thing card on each show from the thing, type and shop that the static show stores.
 * thing is null for a type that is not owned, and shop is null when the card is not opened from a
 * shop. The text block is built line by line in one StringBuilder, leaving out lines for zero or
 * absent values, and is shown as one label under the name. Buy appears only with a shop and no
 * owned thing, and repair only for an owned thing below full durability. Both use the bottom-right
 * spot and by those conditions never appear together.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// The card of a thing type, or of an owned thing of it: picture, name, level, style, durability,
/// bonuses, effects and description, with the shop's price when opened from a shop. "buy" buys one
/// (BuyManager); "repair" repairs a worn-down owned thing (ScreenMsgBox.showRepairDialog).
/// </summary>
public class ScreenShopItem : ScreenParent
{
    private static readonly ScreenShopItem _instance = new ScreenShopItem();

    public static ScreenShopItem Instance { get { return _instance; } }

    private PacketThing thing;
    private PacketThingType type;
    private Shop shop;

    /// <summary>
    /// All three fields are set on every call, so nothing from an earlier card carries over,
    /// including null thing or shop.
    /// </summary>
    public static void show(PacketThing thing, PacketThingType type, Shop shop)
    {
        Instance.thing = thing;
        Instance.type = type;
        Instance.shop = shop;
        Instance.show(ScreenManager.Instance);
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("thing");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        int butW = ScaleUtils.scaledPosition(small ? 130 : 190), butH = ScaleUtils.scaledPosition(small ? 36 : 50);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 15, -15) : new Vector4(-77, 30, 30, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        // The background's top-left inner corner, inset by ScreenUtils.topLeft, anchors the
        // picture and the text.
        float top = bg.height / 2 - ScreenUtils.topLeft.y, left = -bg.width / 2 + ScreenUtils.topLeft.x;
        if (!string.IsNullOrEmpty(type.shopItem)) {
            // Only types with a shopItem get a picture, named by prefixing "a4_".
            ScreenUtils.addSprite(bg.gameObject, "image", "a4_" + type.shopItem, UIWidget.Pivot.TopLeft, 2).transform.localPosition = new Vector3(left, top);
        }
        // A color of 0 leaves the name uncolored.
        UILabel name = ScreenUtils.addLabel(bg.gameObject, "name", titleStyle, type.color != 0 ? FormatUtils.formatColor(type.name, type.color) : type.name, UIWidget.Pivot.Top, 2);
        name.transform.localPosition = new Vector3(0, top);

        StringBuilder sb = new StringBuilder();
        sb.Append(Localization.Get("level")).Append(": ").Append(type.level).Append('\n');
        // The style line appears only for a positive styleId.
        if (type.styleId > 0) sb.Append(FormatUtils.formatStyle(type.style, type.color)).Append('\n');
        if (type.durabilityMax > 0) {
            // An owned thing shows its current value and an unowned type shows full durability,
            // for example "Durability: 40/100" against "100/100"; types with durabilityMax of 0
            // get no line.
            sb.Append(Localization.Get("durability")).Append(": ").Append(thing != null ? thing.durabilityCurrent : type.durabilityMax).Append('/').Append(type.durabilityMax).Append('\n');
        }
        bonus(sb, "bonus_hitmax", type.bonusHitMax);
        bonus(sb, "bonus_loss", type.bonusLosses);
        bonus(sb, "bonus_attack", type.bonusAttack);
        bonus(sb, "bonus_absorbent", type.bonusAbsorbentLosses);
        bonus(sb, "bonus_protection", type.bonusProtection);
        bonus(sb, "bonus_crit", type.bonusCriticalStunning);
        bonus(sb, "bonus_block", type.bonusBlock);
        if (type.effects != null) {
            // Each effect string gets its own line as given.
            foreach (string effect in type.effects) sb.Append(effect).Append('\n');
        }
        // The price line appears only when the card is opened from a shop, with the real and game
        // prices formatted together.
        if (shop != null) sb.Append(Localization.Get("price")).Append(": ").Append(FormatUtils.formatMoney(shop.priceBuyReal(type), shop.priceBuyGame(type))).Append('\n');
        sb.Append(type.description);
        // The text is half the background wide and starts one inset below the name.
        ScreenUtils.addLabel(bg.gameObject, "info", style, sb.ToString(), UIWidget.Pivot.Top, bg.width / 2, 0, 2).transform.localPosition = new Vector3(0, top - name.height - ScreenUtils.topLeft.y);

        // Bottom-right corner of the background, inset by ScreenUtils.topLeft, shared by buy and
        // repair.
        Vector3 buttonPos = new Vector3(bg.width / 2 - butW / 2 - ScreenUtils.topLeft.x, -bg.height / 2 + butH / 2 + ScreenUtils.topLeft.y);
        if (shop != null && thing == null) {
            ImageButtonControl buy = ScreenUtils.addImageSlicedButton(bg.gameObject, "buy", "a1_button-scale", "a1_button-scale-selected", butW, butH, style, "Buy");
            buy.transform.localPosition = buttonPos;
            buy.button.addClickEvent(() => BuyManager.Instance.confirmBuy(shop, type, false, false, null, null));
            // Buy is still shown but disabled when BuyManager counts zero of this type in this
            // shop or the player's level is below the type's level.
            if (BuyManager.Instance.getCount(type.typeId, shop.id) == 0 || UserState.Instance.Level < type.level) disable(buy);
        }
        if (thing != null && type.durabilityMax > 0 && thing.durabilityCurrent < type.durabilityMax) {
            ImageButtonControl repair = ScreenUtils.addImageSlicedButton(bg.gameObject, "repair", "a1_button-scale", "a1_button-scale-selected", butW, butH, style, "repair");
            repair.transform.localPosition = buttonPos;
            // After a repair the dialog calls back, and the card is rebuilt only if it is still
            // the current screen.
            repair.button.addClickEvent(() => ScreenMsgBox.showRepairDialog(thing, type, () => ScreenManager.Instance.refreshIfCurrent(this)));
        }
    }

    private static void bonus(StringBuilder sb, string key, int value)
    {
        // Zero values add no line; positive ones get a plus sign, for example 5 gives "+5" and -3
        // gives "-3".
        if (value != 0) sb.Append(Localization.Get(key)).Append(": ").Append(value > 0 ? "+" : string.Empty).Append(value).Append('\n');
    }
}
