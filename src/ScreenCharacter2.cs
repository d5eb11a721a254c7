/*
 * Lays out one slot button for each SLOTS entry in two columns around the centre. Each slot shows
 * the worn thing of its kind, or the kind's name, and a style mark when that thing has a style; a
 * label at the bottom shows the character's style state. Clicking a slot opens
 * ScreenCharacter2Thing in SHOW mode with every thing of that kind. Wear changes made elsewhere
 * call setWearedChanged. On back, the screen stops coroutines and destroys the model; if the flag
 * is set, it sends the full worn-id list once and clears the flag. hide also destroys SceneObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's equipment: the hero model (ScreenCharacter2Scene sets object3d) and a slot a kind
/// of thing, showing what is worn there; a slot opens the things of its kind (ScreenCharacter2Thing),
/// where they are worn and taken off. Changes of the worn things are sent once, when leaving.
/// </summary>
public class ScreenCharacter2 : ScreenParent
{
    private static readonly ScreenCharacter2 _instance = new ScreenCharacter2();

    public static ScreenCharacter2 Instance { get { return _instance; } }

    /// <summary>
    /// There are twelve entries with RING listed twice, which gives two ring slots and six slots
    /// per column.
    /// </summary>
    private static readonly PacketThingType.UsesType[] SLOTS = {
        PacketThingType.UsesType.HELMET, PacketThingType.UsesType.AMULET, PacketThingType.UsesType.ARMOUR, PacketThingType.UsesType.GLOVES,
        PacketThingType.UsesType.WEAPON, PacketThingType.UsesType.SHIELD, PacketThingType.UsesType.RING, PacketThingType.UsesType.RING,
        PacketThingType.UsesType.BOOTS, PacketThingType.UsesType.POT, PacketThingType.UsesType.SCROLL, PacketThingType.UsesType.QUEST
    };

    /// <summary>
    /// The flag is static and shared across screens: setWearedChanged sets it and onBackPressed
    /// clears it after sending.
    /// </summary>
    private static bool wearedChanged;

    // The sprite of a style's mark; none for things of no style.
    public static string getStyleSprite(int styleId)
    {
        // For example, styleId 3 gives "a1_style-3", while 0 or a negative id gives null.
        return styleId > 0 ? "a1_style-" + styleId : null;
    }

    public static void setWearedChanged()
    {
        wearedChanged = true;
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("things");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 12 : 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        int slotW = ScaleUtils.scaledPosition(small ? 120 : 170), slotH = ScaleUtils.scaledPosition(small ? 40 : 56);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        // Two columns of slots left and right of the model in the middle.
        int perColumn = SLOTS.Length / 2;
        // With perColumn 6 and slotH 40, y0 = 5 * 40 / 2f = 100, so rows sit at 100, 60, 20, -20,
        // -60 and -100.
        float x = ScreenUtils.screenWidth / 2 - slotW / 2 - ScreenUtils.topLeft.x, y0 = (perColumn - 1) * slotH / 2f;
        Dictionary<PacketThingType.UsesType, int> seen = new Dictionary<PacketThingType.UsesType, int>();
        for (int i = 0; i < SLOTS.Length; i++) {
            PacketThingType.UsesType usesType = SLOTS[i];
            int index;
            // A missing key leaves index at 0, so the first RING gets index 0 and the second gets
            // index 1.
            seen.TryGetValue(usesType, out index);
            seen[usesType] = index + 1;
            List<PacketThing> worn = CharacterState.Instance.getThingByUsesTypeWeared((int)usesType);
            // The slot shows the index-th worn thing of its kind; if fewer are worn, the slot is
            // empty.
            PacketThing thing = index < worn.Count ? worn[index] : null;
            // Only repeat kinds get a suffix: the second ring is named "slot-ring2".
            string name = "slot-" + usesType.ToString().ToLower() + (index > 0 ? (index + 1).ToString() : string.Empty);
            string text = thing == null ? Localization.Get(usesType.ToString().ToLower()) : thing.getThingType().name;
            ImageButtonControl slot = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, name, "a1_slot", "a1_slot-selected", slotW, slotH, style, text, false);
            // Indices 0 to 5 go in the left column and 6 to 11 in the right, with row i %
            // perColumn.
            slot.transform.localPosition = new Vector3(i < perColumn ? -x : x, y0 - (i % perColumn) * slotH);
            if (thing != null) {
                string styleSprite = getStyleSprite(thing.getThingType().styleId);
                if (styleSprite != null) ScreenUtils.addSprite(slot.gameObject, "style", styleSprite, UIWidget.Pivot.Right, 2).transform.localPosition = new Vector3(slotW / 2, 0);
            }
            // Each click handler keeps its own slot's kind and index.
            int slotIndex = index;
            slot.button.addClickEvent(() => openSlot(usesType, slotIndex));
        }
        CharacterState.Style cs = CharacterState.Instance.getStyle();
        UILabel styleLabel = ScreenUtils.addLabel(panelScreen.gameObject, "style", style, cs == null ? Localization.Get("style_none")
            : cs.Broken ? Localization.Get("style_broken") : FormatUtils.formatStyle(cs.Name, cs.Color), UIWidget.Pivot.Bottom, 2);
        styleLabel.transform.localPosition = new Vector3(0, -ScreenUtils.screenHeight / 2 + ScreenUtils.topLeft.y);
        ScreenCharacter2Scene.create();
    }

    private void openSlot(PacketThingType.UsesType usesType, int index)
    {
        List<SCTAdaptor> data = SCTAdaptor.getList(CharacterState.Instance.getThingAllByUsesType(usesType));
        // Find returns null when no thing of this kind is worn.
        SCTAdaptor worn = data.Find(a => a.isWeared());
        bool quest = usesType == PacketThingType.UsesType.QUEST;
        // The slot index, the quest flag and a new empty list are passed along with the things.
        ScreenCharacter2Thing.Instance.setData(data, worn, index, ScreenCharacter2Thing.Mode.SHOW, quest, new List<int>());
        ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        SceneObject.destroy();
    }

    public override void onBackPressed()
    {
        // The steps run in order: stop coroutines, destroy the model, send the wear change if any,
        // then leave.
        ScreenManager.Instance.StopAllCoroutines();
        if (object3d != null) {
            Object.Destroy(object3d);
            object3d = null;
        }
        if (wearedChanged) {
            wearedChanged = false;
            // One request carries every worn id, however many changes were made on this screen.
            NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
        }
        base.onBackPressed();
    }
}
