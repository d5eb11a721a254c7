/*
 * Shows one help page as a singleton screen. setContent stores two localization keys, and show
 * builds a framed background with the title label at its top and the text in a scroll view below
 * it, so setContent has to run before show or the labels look up whatever keys are left from the
 * last call (null on first use).
 */
using UnityEngine;

/// <summary>
/// A help page: a title and a text, both localization keys given by setContent before show.
/// </summary>
public class ScreenSupportItem : ScreenParent
{
    private static readonly ScreenSupportItem _instance = new ScreenSupportItem();

    public static ScreenSupportItem Instance { get { return _instance; } }

    private string titleKey;
    private string textKey;

    public void setContent(string titleKey, string textKey)
    {
        this.titleKey = titleKey;
        this.textKey = textKey;
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("support");
        base.show(_sm);
        // G480 selects the smaller fonts and margins; every other size uses the larger set.
        bool small = _sm.gSize == GSize.G480;
        Style titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style textStyle = StyleFactory.valueOf(small ? LocationSizeSetup.Instance.chatFont480 : LocationSizeSetup.Instance.chatFont800woSmiles, small ? 14 : 18, "FFFFFF");
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 15, -15) : new Vector4(-77, 30, 30, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        UILabel title = ScreenUtils.addLabelLocalized(bg.gameObject, "supportTitle", titleStyle, titleKey, UIWidget.Pivot.Top, 2);
        title.transform.localPosition = new Vector3(0, bg.height / 2 - ScreenUtils.topLeft.y);
        // The list's top offset leaves room for the title: two margins plus the title's height,
        // e.g. topLeft.y 10 and title height 30 put the list's top 50 below the frame's top, with
        // a left margin and a bottom margin and no right margin.
        ScrollView view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(-2 * ScreenUtils.topLeft.y - title.height, ScreenUtils.topLeft.x, ScreenUtils.topLeft.y, 0));
        // The text label is as wide as the list's clip region, so it wraps inside the list;
        // maxLines 0 lets it take any number of lines.
        ScreenUtils.addLabelLocalized(view.table.gameObject, "supportText", textStyle, textKey, UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z, 0, 2);
        // Lays out the table once its only label exists, so the scroll view knows the content's
        // height.
        view.reposition();
    }
}
