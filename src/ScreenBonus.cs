/*
 * Draws a daily bonus packet that is supplied through the static show. A background panel is
 * titled with the packet's current day. Below it, a vertical scroll list holds one row for each
 * reward item, with the day number on the left and the reward text on the right; the row for the
 * packet's own day uses the selected line sprite. An ok button below the panel calls
 * onBackPressed. All sizes are picked by preset and scaled to the screen.
 */
using UnityEngine;

/// <summary>
/// The daily bonus (PacketBonusDaily): one row a day with its rewards, today's row marked; "ok" closes it.
/// </summary>
public class ScreenBonus : ScreenParent
{
    private static readonly ScreenBonus _instance = new ScreenBonus();

    public static ScreenBonus Instance { get { return _instance; } }

    private PacketBonusDaily bonus;

    public static void show(PacketBonusDaily bonus)
    {
        // The packet must be stored before show, which reads bonus.day and bonus.items while
        // building.
        Instance.bonus = bonus;
        Instance.show(ScreenManager.Instance);
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("bonus_daily");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        int rowH = ScaleUtils.scaledPosition(small ? 34 : 46), butW = ScaleUtils.scaledPosition(small ? 132 : 190), butH = ScaleUtils.scaledPosition(small ? 42 : 55);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        // The background is anchored to the panel with scaled margins, which are wider on the
        // larger preset.
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 70, -15) : new Vector4(-77, 30, 100, -30)));
        // The collider is sized to the background widget, so touches anywhere on it hit the
        // background.
        NGUITools.AddWidgetCollider(bg.gameObject);
        UILabel title = ScreenUtils.addLabel(bg.gameObject, "day", buttonStyle, Localization.Get("day") + " " + bonus.day, UIWidget.Pivot.Top, 2);
        title.transform.localPosition = new Vector3(0, bg.height / 2 - ScreenUtils.topLeft.y);
        // The list starts below the title, offset by the title height plus twice the top padding.
        ScrollView view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(-2 * ScreenUtils.topLeft.y - title.height, 0), 1, bg.width, rowH, 1,
            UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // With no items, only the title and the ok button are drawn.
        if (bonus.items != null) {
            int pad = ScaleUtils.scaledPosition(20);
            foreach (BonusDailyRewardItem item in bonus.items) {
                GameObject row = ScreenUtils.addSlicedSprite(view.grid.gameObject, "bonusDay" + item.dayNumber, item.dayNumber == bonus.day ? "a1_line-selected" : "a1_line", bg.width, rowH).gameObject;
                ScreenUtils.addLabel(row, "dayNumber", style, Localization.Get("day") + " " + item.dayNumber, UIWidget.Pivot.Left, 2).transform.localPosition = new Vector3(-bg.width / 2 + pad, 0);
                string reward = FormatUtils.formatMoney(item.moneyReal, item.money);
                // For example, experience 50 and reputation 0 give the money text, then two
                // spaces, then the localized "experience 50"; a zero reputation adds nothing.
                if (item.experience > 0) reward += "  " + Localization.Get("experience") + " " + item.experience;
                if (item.reputation > 0) reward += "  " + Localization.Get("reputation") + " " + item.reputation;
                ScreenUtils.addLabel(row, "reward", style, reward, UIWidget.Pivot.Right, 2).transform.localPosition = new Vector3(bg.width / 2 - pad, 0);
                // Registering each row lets a drag that starts on a row scroll the list.
                view.addDragScrollView(row);
            }
        }
        // Reposition runs once, after all rows exist, so the grid lays them out together.
        view.reposition();
        ImageButtonControl ok = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "ok", "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, "ok");
        // The button is centred half its height plus the padding below the background's bottom
        // edge, allowing for the background's own offset.
        ok.transform.localPosition = new Vector3(0, -bg.height / 2 + bg.transform.localPosition.y - butH / 2 - ScreenUtils.topLeft.y);
        ok.button.addClickEvent(onBackPressed);
    }
}
