/*
 * Lists the monsters of the current location as rows in a scroll view and marks the rows the
 * compass points at. The picked monster's name and level appear on the left, along with a scene
 * model. The picked monster id outlives the screen, so showing it again reselects that monster
 * while it is still listed, or else the first row. Attack captures the location and monster ids
 * and sends the attack request through checkFightConstrains. hide calls SceneObject.destroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hunting: the monsters of the location (LocationManager, from the hunter packets). A row picks the
/// monster, whose model the scene object shows; attack asks to fight it.
/// </summary>
public class ScreenHunterBot : ScreenParent
{
    private static readonly ScreenHunterBot _instance = new ScreenHunterBot();

    public static ScreenHunterBot Instance { get { return _instance; } }

    /// <summary>
    /// Id of the picked monster. It is kept between showings so create can reselect it.
    /// </summary>
    private long monsterId;
    private UILabel infoLabel;
    private Style style;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("hunting");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        // Styles are rebuilt on every show because create reads them for each row and button.
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 16 : 22, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        int rowH = ScaleUtils.scaledPosition(small ? 38 : 50);
        int butW = ScaleUtils.scaledPosition(small ? 132 : 185), butH = ScaleUtils.scaledPosition(small ? 42 : 64);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject p = panelScreen.gameObject;
        // The list on the right; the monster stands on the left.
        UISprite bg = ScreenUtils.addSlicedSprite(p, "a1_bg", "a1_bg", 2, 2);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 230, 70, -15) : new Vector4(-77, 340, 100, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        ScrollView view = ScreenUtils.addScrollView(p, bg.transform, Vector4.zero, 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
                                                    "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // Monsters come from LocationManager for the screen's locationId; a null list means no
        // rows.
        List<PacketHunterBotItem> monsters = LocationManager.Instance.getLocation(locationId).Monsters ?? new List<PacketHunterBotItem>();
        // Compass pointer ids are ints, so the long monsterId is cast before the lookup below.
        List<int> pointed = Compass.Instance.getPointerIdsByType(locationId, PacketCompassPointer.Type.MOB);
        // The previous pick is reused if it is still listed, otherwise the first monster; with no
        // monsters, selected stays null.
        PacketHunterBotItem selected = monsters.Find(m => m.monsterId == monsterId);
        if (selected == null && monsters.Count > 0) selected = monsters[0];
        foreach (PacketHunterBotItem monster in monsters)
        {
            // Each click delegate captures its own monster.
            PacketHunterBotItem m = monster;
            ImageButtonControl row = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "monster-" + m.monsterId, "a1_line", "a1_line-selected", bg.width, rowH,
                                                                      style, describe(m), false);
            if (pointed.Contains((int)m.monsterId)) CompassArrow.SHOP_ITEM.point(row.gameObject, row.gameObject);
            row.button.addClickEvent(delegate { select(m); });
            view.addDragScrollView(row.gameObject);
        }
        // The grid is laid out once, after all rows are added.
        view.reposition();

        infoLabel = ScreenUtils.addLabel(p, "monster", style, string.Empty, UIWidget.Pivot.Top);
        ScreenUtils.setPosition(infoLabel.gameObject, UIWidget.Pivot.Top, new Vector3(-ScreenUtils.screenWidth / 4, -ScaleUtils.scaledPosition(small ? 55 : 77)));
        ImageButtonControl attack = ScreenUtils.addImageSlicedButton(p, "attack", "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, "attack");
        ScreenUtils.setPosition(attack.gameObject, UIWidget.Pivot.Bottom, new Vector3(-ScreenUtils.screenWidth / 4, butH));
        attack.button.addClickEvent(onAttackClick);
        // With no monster the info label stays empty and the attack button is disabled.
        if (selected != null) select(selected);
        else disable(attack);
    }

    private static string describe(PacketHunterBotItem m)
    {
        return m.name + "  " + Localization.Get("level") + " " + m.level;
    }

    private void select(PacketHunterBotItem monster)
    {
        // The id, the label and the model are all taken from the same monster, so the attack
        // always targets what is shown.
        monsterId = monster.monsterId;
        infoLabel.text = describe(monster);
        ScreenHunterBotScene.create(monster.imageId, new Vector3(-1.14f, -2.32f, 2.5f));
    }

    private void onAttackClick()
    {
        int location = locationId;
        long monster = monsterId;
        // Location and monster are copied at click time, so a later row click does not change the
        // request once the constraints check passes.
        checkFightConstrains(delegate { NetworkManagerAsync.instance.sendAttackMonster(location, monster); });
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        SceneObject.destroy();
    }
}
