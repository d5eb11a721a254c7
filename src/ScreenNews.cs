/*
 * Draws the last news list that was stored as a vertical table, with each entry's date and title
 * above its text, or an empty label when there is none. setNewsList stores a new list and rebuilds
 * the screen if it is showing. When the list is marked as having unread news, show clears the mark
 * and tells the server, so the notice is sent once for each list.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// The game's news, as the last PacketNewsList gave them: date, title and text of each. Opening the
/// screen while there are unread news tells the server they were read.
/// </summary>
public class ScreenNews : ScreenParent
{
    private static readonly ScreenNews _instance = new ScreenNews();

    public static ScreenNews Instance { get { return _instance; } }

    /// <summary>
    /// Null until setNewsList runs, which show treats like an empty list.
    /// </summary>
    private PacketNewsList news;

    public void setNewsList(PacketNewsList news)
    {
        this.news = news;
        ScreenManager.Instance.refreshIfCurrent(this);
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("news");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        Style titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 16 : 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style textStyle = StyleFactory.valueOf(small ? LocationSizeSetup.Instance.chatFont480 : LocationSizeSetup.Instance.chatFont800woSmiles, small ? 14 : 18, "FFFFFF");
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 15, -15) : new Vector4(-77, 30, 30, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        ScrollView view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(-ScreenUtils.topLeft.y, ScreenUtils.topLeft.x, ScreenUtils.topLeft.y, 0), 1, 1,
            UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // The width of the clip region, so titles and texts wrap inside the visible area.
        int width = (int)view.panel.finalClipRegion.z;
        if (news == null || news.items == null || news.items.Count == 0) {
            ScreenUtils.addLabelLocalized(bg.gameObject, "newsEmpty", textStyle, "news_empty", UIWidget.Pivot.Center, 2);
        } else {
            foreach (PacketNewsItem item in news.items) {
                GameObject row = NGUITools.AddChild(view.table.gameObject);
                row.name = "news" + item.id;
                StringBuilder sb = new StringBuilder();
                FormatUtils.appendDateTime(sb, item.date);
                sb.Append("  ").Append(item.title);
                UILabel title = ScreenUtils.addLabel(row, "title", titleStyle, sb.ToString(), UIWidget.Pivot.TopLeft, width, 0, 2);
                // The text starts under its title, moved down by the title's height.
                ScreenUtils.addLabel(row, "text", textStyle, item.text, UIWidget.Pivot.TopLeft, width, 0, 2).transform.localPosition = new Vector3(0, -title.height);
                view.addDragScrollView(row);
            }
        }
        view.reposition();
        if (news != null && news.haveNews) {
            // Cleared before sending, so rebuilds of the same list do not send the notice again.
            news.haveNews = false;
            NetworkManagerAsync.instance.sendReadNews();
        }
    }
}
