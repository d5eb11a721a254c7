using UnityEngine;

/// <summary>
/// One quest told by its quest giver: the giver's model, the quest name and text for its state, and the
/// button the state allows (take or hand in), sent as a quest button press.
/// </summary>
public class ScreenQuestInfo : ScreenParent
{
    private static readonly ScreenQuestInfo _instance = new ScreenQuestInfo();

    public static ScreenQuestInfo Instance { get { return _instance; } }

    // Index of the action button in the quest button press; closing sends nothing.
    private const int ACTION_BUTTON = 0;

    private Quest quest;
    private Style titleStyle;
    private Style textStyle;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("quest");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
        // The quest giver's model is loaded by its scene object, which sets object3d when ready.
        ScreenQuestInfoScene.create(quest.packet != null ? quest.packet.questQiver : 0);
    }

    public static void show(Quest quest)
    {
        Instance.quest = quest;
        Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// A removed quest that is on display is closed.
    /// </summary>
    public static void removeQuest(int questId)
    {
        if (Instance.quest != null && Instance.quest.questId == questId && ScreenManager.Instance.getCurrentScreen() == Instance)
        {
            Instance.close();
        }
    }

    private void create(ScreenManager _sm)
    {
        int butW, butH, pad;
        Vector4 margins;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(132);
            butH = ScaleUtils.scaledPosition(42);
            pad = ScaleUtils.scaledPosition(15);
            margins = ScaleUtils.scaledVector(new Vector4(-55f, 180f, 70f, -15f));
        }
        else
        {
            butW = ScaleUtils.scaledPosition(185);
            butH = ScaleUtils.scaledPosition(64);
            pad = ScaleUtils.scaledPosition(25);
            margins = ScaleUtils.scaledVector(new Vector4(-77f, 300f, 100f, -30f));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        // The text fills the right part of the screen; the quest giver stands on the left.
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        UILabel title = ScreenUtils.addLabel(bg.gameObject, "questName", titleStyle, quest.name, UIWidget.Pivot.Top, bg.width - 2 * pad, 2, 2);
        title.transform.localPosition = new Vector3(0, bg.height / 2 - pad);
        UILabel text = ScreenUtils.addLabel(bg.gameObject, "caption", textStyle, getCaption(), UIWidget.Pivot.Top, bg.width - 2 * pad, 0, 2);
        text.transform.localPosition = new Vector3(0, bg.height / 2 - 2 * pad - title.height);

        GameObject buttons = NGUITools.AddChild(panelScreen.gameObject);
        buttons.name = "buttons";
        ScreenUtils.addAnchorWithPixelOffset(buttons, bg.gameObject, new Vector2(-butW / 2, -butH / 2), UIAnchor.Side.BottomRight);
        string closeText = quest.packet != null && !string.IsNullOrEmpty(quest.packet.msgClose) ? quest.packet.msgClose : Localization.Get("close");
        ImageButtonControl closeButton = ScreenUtils.addImageSlicedButton(buttons, "questClose", "a1_button-scale", "a1_button-scale-selected", butW, butH,
                                                                    buttonStyle, closeText, false);
        closeButton.button.addClickEvent(close);
        // Available and just received quests can be taken unless starting is denied; ended ones handed in.
        string actionKey = null;
        if ((quest.state == Quest.State.AVAILABLE || quest.state == Quest.State.JUST_NOW) && (quest.packet == null || !quest.packet.startDeny))
        {
            actionKey = "quest_accept";
        }
        else if (quest.state == Quest.State.ENDED)
        {
            actionKey = "quest_finish";
        }
        if (actionKey != null)
        {
            int questId = quest.questId;
            ImageButtonControl action = ScreenUtils.addImageSlicedButton(buttons, actionKey == "quest_accept" ? "questAccept" : "questFinish",
                                                                         "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, actionKey);
            action.gameObject.transform.localPosition = new Vector3(-butW, 0);
            action.button.addClickEvent(delegate
            {
                NetworkManagerAsync.instance.sendQuestAction(questId, ACTION_BUTTON, ScreenParent.getLocationId());
                close();
            });
        }
    }

    private string getCaption()
    {
        PacketQuest p = quest.packet;
        if (p != null && quest.state == Quest.State.STARTED && !string.IsNullOrEmpty(p.captionStarted)) return p.captionStarted;
        if (p != null && quest.state == Quest.State.ENDED && !string.IsNullOrEmpty(p.captionEnded)) return p.captionEnded;
        return quest.caption;
    }

    /// <summary>
    /// Goes back, then lets the message box queue go on if this quest came from it.
    /// </summary>
    private void close()
    {
        ScreenManager.Instance.showPreviousScreen();
        ScreenMsgBox.Instance.hide(ScreenMsgBox.QUEST_SCREEN);
    }

    public override void onBackPressed()
    {
        close();
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        SceneObject.destroy();
    }
}
