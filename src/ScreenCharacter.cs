/*
 * Builds a character sheet from UserState and CharacterState each time the screen is shown. It
 * shows the name with the level, an optional race marker, a block of stat lines, a gifts column on
 * the right half, and a things button that opens ScreenCharacter2. setGifts replaces the gift list
 * and asks ScreenManager to redraw when this screen is current, so gifts that arrive later appear
 * without reopening. Stat lines whose value is null or empty are left out.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's own character: name, level, race and the stats of PacketCharacterInfo, endurance,
/// and the gifts he got (PacketGifts); "things" opens his equipment (ScreenCharacter2).
/// </summary>
public class ScreenCharacter : ScreenParent
{
    private static readonly ScreenCharacter _instance = new ScreenCharacter();

    public static ScreenCharacter Instance { get { return _instance; } }

    /// <summary>
    /// setGifts replaces null with an empty list, so show can always read Count.
    /// </summary>
    private List<string> gifts = new List<string>();

    public void setGifts(List<string> gifts)
    {
        this.gifts = gifts ?? new List<string>();
        // The redraw happens only while this screen is the current one; otherwise the new list is
        // used at the next show.
        ScreenManager.Instance.refreshIfCurrent(this);
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("character");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        int butW = ScaleUtils.scaledPosition(small ? 130 : 190), butH = ScaleUtils.scaledPosition(small ? 32 : 44);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 15, -15) : new Vector4(-77, 30, 30, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        // These coordinates mark the background's inner top-left corner, inset by the screen
        // padding.
        float top = bg.height / 2 - ScreenUtils.topLeft.y, left = -bg.width / 2 + ScreenUtils.topLeft.x;
        UserState us = UserState.Instance;
        CharacterState cs = CharacterState.Instance;
        UILabel name = ScreenUtils.addLabel(bg.gameObject, "name", titleStyle, us.Name + " [" + us.Level + "]", UIWidget.Pivot.TopLeft, 2);
        name.transform.localPosition = new Vector3(left, top);
        string race = FormatUtils.raceMarker(us.RaceCode);
        // A race code with no marker gives null and no sprite. The TopRight pivot at the name's
        // start puts the sprite just left of the name.
        if (race != null) ScreenUtils.addSprite(bg.gameObject, "race", race, UIWidget.Pivot.TopRight, 2).transform.localPosition = new Vector3(left, top);
        StringBuilder sb = new StringBuilder();
        // Lines appear in this order; the endurance line always shows, because its value contains
        // "/" and is never empty.
        line(sb, "race", cs.racename);
        line(sb, "rating", cs.ratio);
        line(sb, "reputation", cs.reputation);
        line(sb, "experience", cs.experience);
        line(sb, "endurance", cs.Endurance + "/" + cs.EnduranceMax);
        line(sb, "tournament", cs.tournament);
        line(sb, "fights_monsters", cs.winbot);
        line(sb, "fights_players", cs.winplayer);
        line(sb, "age", cs.age);
        // The stat block starts one name height plus one padding below the top.
        ScreenUtils.addLabel(bg.gameObject, "stats", style, sb.ToString(), UIWidget.Pivot.TopLeft, 2).transform.localPosition = new Vector3(left, top - name.height - ScreenUtils.topLeft.y);

        UILabel giftsTitle = ScreenUtils.addLabelLocalized(bg.gameObject, "giftsTitle", titleStyle, "gifts", UIWidget.Pivot.TopLeft, 2);
        giftsTitle.transform.localPosition = new Vector3(0, top);
        // Gifts are listed one per line, with the width limited to the right half minus the
        // padding; an empty list shows the localized none text.
        ScreenUtils.addLabel(bg.gameObject, "gifts", style, gifts.Count == 0 ? Localization.Get("gifts_none") : string.Join("\n", gifts), UIWidget.Pivot.TopLeft,
            (int)(bg.width / 2 - ScreenUtils.topLeft.x), 0, 2).transform.localPosition = new Vector3(0, top - giftsTitle.height - ScreenUtils.topLeft.y);

        ImageButtonControl things = ScreenUtils.addImageSlicedButton(bg.gameObject, "things", "a1_button-scale", "a1_button-scale-selected", butW, butH, style, "things");
        // The things button sits at the background's bottom-right corner, inset by the padding.
        things.transform.localPosition = new Vector3(bg.width / 2 - butW / 2 - ScreenUtils.topLeft.x, -bg.height / 2 + butH / 2 + ScreenUtils.topLeft.y);
        things.button.addClickEvent(() => ScreenCharacter2.Instance.show(ScreenManager.Instance));
    }

    private static void line(StringBuilder sb, string key, string value)
    {
        // Each line ends with '\n', so the finished block carries a trailing newline.
        if (!string.IsNullOrEmpty(value)) sb.Append(Localization.Get(key)).Append(": ").Append(value).Append('\n');
    }
}
