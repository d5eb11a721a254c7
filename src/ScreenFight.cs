/*
 * Builds and keeps the fight controls of one shared screen. create puts a FightControl on its own
 * panel: both sides' names, levels and health bars, the timer, the shield, the pot belt, one label
 * per super blow, the blow history and the leave button. show reuses these controls while they
 * exist. clientHit, serverHit, setBlowHistory, setTime and the leave-button setters each change
 * only the fields history, used, pending, time or showLeave and then call update. update redraws
 * the timer, the leave button, the history and the super blows from those fields. hide deactivates
 * the fight panel and disables the registered effect panels without destroying them.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The fight: the controls that the fight managers fill (FightControl: names, levels and health of both
/// sides, the shield and the belt of pots), the turn timer, the super blows with the blow history, the
/// leave button the server allows. The controls outlive a hidden screen; they go with
/// destroyFightControl at the end of the fight. Effect panels of FightGuiManager show only with the screen.
/// </summary>
public class ScreenFight : ScreenParent
{
    private static readonly ScreenFight _instance = new ScreenFight();

    public static ScreenFight Instance { get { return _instance; } }

    /// <summary>
    /// Number of pot slots; it sizes beltControl and spreads the slots around x = 0.
    /// </summary>
    private const int BELT_SIZE = 4;
    /// <summary>
    /// How many of the latest blows the history label shows; with 7 blows, only the last 5 appear.
    /// </summary>
    private const int HISTORY_SHOWN = 5;

    /// <summary>
    /// Null while no fight controls exist. show creates it when null, destroyFightControl sets it
    /// back to null, and update and isVisible test it.
    /// </summary>
    public FightControl fightControl;

    /// <summary>
    /// Effect panels registered through addPanel. They are switched with the screen and dropped in
    /// destroyFightControl.
    /// </summary>
    private readonly List<UIPanel> panels = new List<UIPanel>();
    /// <summary>
    /// Blow ids the server played, oldest first; setBlowHistory replaces the whole list.
    /// </summary>
    private List<int> history = new List<int>();
    /// <summary>
    /// Indices into UserState.Instance.Blows of super blows already used; update passes them to
    /// formatSuperBlow to draw those blows grey.
    /// </summary>
    private List<int> used = new List<int>();
    // The blow swiped and not yet played by the server.
    private int pending;
    private bool showLeave;
    /// <summary>
    /// Seconds shown by the timer label; zero or less leaves the label empty.
    /// </summary>
    private int time;
    private ImageButtonControl leaveButton;
    private UILabel timeLabel;
    private UILabel historyLabel;
    /// <summary>
    /// One label per super blow, counted when create runs; it starts empty so it has no length
    /// before then.
    /// </summary>
    private UILabel[] superBlowLabels = new UILabel[0];

    public override void show(ScreenManager _sm)
    {
        base.show(_sm);
        UserState.Instance.AtFightScreens = true;
        // A FightControl whose panel object was destroyed compares its panel to null under Unity.
        // Its remains are dropped so the next line builds fresh controls.
        if (fightControl != null && fightControl.panel == null) destroyFightControl();
        if (fightControl == null) create(_sm);
        else NGUITools.SetActive(fightControl.panel.gameObject, true);
        setPanelsEnabled(true);
        // Redraws with whatever state the setters changed while the screen was hidden.
        update();
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        // Only deactivates the panel, so the fight controls and their state outlive the hidden
        // screen.
        if (fightControl != null && fightControl.panel != null) NGUITools.SetActive(fightControl.panel.gameObject, false);
        setPanelsEnabled(false);
    }

    // Escape does not leave a fight.
    public override void onBackPressed()
    {
    }

    private void create(ScreenManager _sm)
    {
        // G480 screens get smaller fonts, bars and buttons throughout create.
        bool small = _sm.gSize == GSize.G480;
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        int barW = ScaleUtils.scaledPosition(small ? 160 : 240), barH = ScaleUtils.scaledPosition(small ? 16 : 22);
        int butW = ScaleUtils.scaledPosition(small ? 100 : 140), butH = ScaleUtils.scaledPosition(small ? 40 : 56);
        // The controls are placed at x = ±w for the side edges and y = h / -h for the top and
        // bottom, relative to the panel centre.
        float w = ScreenUtils.screenWidth / 2 - ScreenUtils.topLeft.x, h = ScreenUtils.screenHeight / 2 - ScreenUtils.topLeft.y;
        // Fight state is cleared here because create runs only when no controls exist, so an
        // earlier fight's blows cannot show.
        history = new List<int>();
        used = new List<int>();
        pending = 0;
        showLeave = false;
        time = 0;

        FightControl fc = new FightControl();
        // FightGuiManager finds this panel by name and puts the effects on it.
        fc.panel = ScreenUtils.addPanel(_sm._panel.gameObject, "fightPanel", 1);
        GameObject p = fc.panel.gameObject;
        float top = h - ScaleUtils.scaledPosition(small ? 45 : 60);
        fc.labelNameLeft = ScreenUtils.addLabel(p, "nameLeft", style, string.Empty, UIWidget.Pivot.TopLeft);
        fc.labelNameLeft.transform.localPosition = new Vector3(-w, top);
        fc.labelLevelLeft = ScreenUtils.addLabel(p, "levelLeft", style, string.Empty, UIWidget.Pivot.TopLeft);
        // Levels sit two bar heights below the names, and the health bars sit four below.
        fc.labelLevelLeft.transform.localPosition = new Vector3(-w, top - barH * 2);
        fc.labelNameRight = ScreenUtils.addLabel(p, "nameRight", style, string.Empty, UIWidget.Pivot.TopRight);
        fc.labelNameRight.transform.localPosition = new Vector3(w, top);
        fc.labelLevelRight = ScreenUtils.addLabel(p, "levelRight", style, string.Empty, UIWidget.Pivot.TopRight);
        fc.labelLevelRight.transform.localPosition = new Vector3(w, top - barH * 2);
        fc.progressBarLeft = ScreenUtils.addProgressBar(p, "a2_vitalbar", barW, barH, 2, "a2_vitalbar-fill", UIProgressBar.FillDirection.LeftToRight, 1f, style, string.Empty);
        fc.progressBarLeft.gameObject.name = "healthLeft";
        // The bar is centred half its width in from -w, so its left edge lines up with the left
        // labels. The right bar mirrors this and fills right to left.
        fc.progressBarLeft.gameObject.transform.localPosition = new Vector3(-w + barW / 2, top - barH * 4);
        fc.progressBarRight = ScreenUtils.addProgressBar(p, "a2_vitalbar", barW, barH, 2, "a2_vitalbar-fill", UIProgressBar.FillDirection.RightToLeft, 1f, style, string.Empty);
        fc.progressBarRight.gameObject.name = "healthRight";
        fc.progressBarRight.gameObject.transform.localPosition = new Vector3(w - barW / 2, top - barH * 4);
        timeLabel = ScreenUtils.addLabel(p, "timer", style, string.Empty, UIWidget.Pivot.Top);
        timeLabel.transform.localPosition = new Vector3(0, top);

        // The shield, and the belt of pots along the bottom; FightGuiManager gives them their clicks.
        float bottom = -h + butH / 2;
        fc.shieldBtn = new FightControl.SimpleButton();
        fc.shieldBtn.sprite = ScreenUtils.addSprite(p, "shield", "a2_Block-off", UIWidget.Pivot.Center, 2);
        // The shield sits one button height above the belt row, against the right edge.
        fc.shieldBtn.sprite.transform.localPosition = new Vector3(w - butW / 2, bottom + butH);
        NGUITools.AddWidgetCollider(fc.shieldBtn.sprite.gameObject);
        fc.shieldBtn.simpleBtn = NGUITools.AddMissingComponent<UIButton>(fc.shieldBtn.sprite.gameObject);
        fc.shieldBtn.label = ScreenUtils.addLabel(fc.shieldBtn.sprite.gameObject, "count", style, string.Empty, UIWidget.Pivot.BottomRight, 3);
        fc.beltControl = new ImageButton2Control[BELT_SIZE];
        for (int i = 0; i < BELT_SIZE; i++)
        {
            ImageButton2Control slot = ScreenUtils.addImageButton2Sprite(p, "pot" + i, "a2_slot", "a2_slot-selected", UIWidget.Pivot.Center, "a2_spacer",
                                                                        style, string.Empty, false, UIWidget.Pivot.BottomRight, Vector3.zero, 0);
            // Slots are centred on x = 0 and spaced butH apart; with 4 slots the offsets are -1.5,
            // -0.5, 0.5 and 1.5 times butH.
            slot.gameObject.transform.localPosition = new Vector3((i - (BELT_SIZE - 1) / 2f) * butH, bottom);
            fc.beltControl[i] = slot;
        }
        // The hint label exists only until Settings reports it shown; otherwise toolTipHelp stays
        // unset.
        if (!Settings.isPotHintShowed())
        {
            fc.toolTipHelp = ScreenUtils.addLabelLocalized(p, "potHint", style, "pot_hint", UIWidget.Pivot.Bottom, 3);
            fc.toolTipHelp.transform.localPosition = new Vector3(0, bottom + butH / 2);
        }

        // The super blows on the left, each a series of blows, with the history of the last blows.
        historyLabel = ScreenUtils.addLabel(p, "blowHistory", style, string.Empty, UIWidget.Pivot.Left);
        historyLabel.transform.localPosition = new Vector3(-w, butH * 1.5f);
        // A null Blows list counts as no super blows, which creates no labels.
        List<List<int>> superBlows = UserState.Instance.Blows ?? new List<List<int>>();
        superBlowLabels = new UILabel[superBlows.Count];
        for (int i = 0; i < superBlows.Count; i++)
        {
            superBlowLabels[i] = ScreenUtils.addLabel(p, "superBlow" + i, style, string.Empty, UIWidget.Pivot.Left);
            // Labels step down by butH / 1.5 each: the first at butH / 1.5, the second at 0, the
            // third at -butH / 1.5.
            superBlowLabels[i].transform.localPosition = new Vector3(-w, butH * (1 - i) / 1.5f);
        }

        leaveButton = ScreenUtils.addImageSlicedButton(p, "leave", "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, "leave");
        leaveButton.transform.localPosition = new Vector3(-w + butW / 2, bottom);
        // The button hides itself before sending the leave request, so a second click cannot send
        // it again until setShowLeaveButton shows it.
        leaveButton.button.addClickEvent(delegate
        {
            hideLeaveButton();
            NetworkManagerAsync.instance.sendFightLeave(0);
        });
        // Stored only once everything is built, so update, which returns early on null, never sees
        // half-made controls.
        fightControl = fc;
        fc.disactivate();
    }

    private void update()
    {
        // Before create the labels are null, so the state is only kept until show builds them.
        if (fightControl == null) return;
        NGUITools.SetActive(leaveButton.gameObject, showLeave);
        timeLabel.text = time > 0 ? time.ToString() : string.Empty;
        // A copy of the history with any pending blow added at the end. The pending blow is shown
        // and matched without entering the history itself.
        List<int> blows = new List<int>(history);
        if (pending > 0) blows.Add(pending);
        // With 7 blows, from = 2 and the label shows blows 2 to 6; with 3 blows, from = 0 and all
        // of them show.
        int from = Mathf.Max(0, blows.Count - HISTORY_SHOWN);
        historyLabel.text = string.Join(" ", blows.GetRange(from, blows.Count - from));
        List<List<int>> superBlows = UserState.Instance.Blows ?? new List<List<int>>();
        // Bounded by both counts, because the label count was fixed at create time while Blows may
        // have changed since.
        for (int i = 0; i < superBlowLabels.Length && i < superBlows.Count; i++)
        {
            superBlowLabels[i].text = formatSuperBlow(superBlows[i], blows, used.Contains(i));
        }
    }

    // The blows of a super blow, the ones the last blows already match in green; a used one in grey.
    private static string formatSuperBlow(List<int> superBlow, List<int> blows, bool isUsed)
    {
        // Finds the longest k for which the last k blows equal the first k blows of the super
        // blow, trying the longest k first and stopping at the first match. For blows 3 1 2 and
        // super blow 1 2 4, k = 3 fails on 3 against 1, and k = 2 matches 1 2, so the first two
        // blows turn green.
        int matched = 0;
        for (int k = Mathf.Min(superBlow.Count, blows.Count); k > 0 && matched == 0; k--)
        {
            bool ok = true;
            for (int j = 0; j < k && ok; j++) ok = blows[blows.Count - k + j] == superBlow[j];
            if (ok) matched = k;
        }
        // For a used super blow the whole text is wrapped in a grey tag that the closing [-] ends,
        // and no blow is coloured green.
        StringBuilder sb = new StringBuilder(isUsed ? "[808080]" : string.Empty);
        for (int j = 0; j < superBlow.Count; j++)
        {
            if (j > 0) sb.Append(' ');
            sb.Append(!isUsed && j < matched ? "[00FF00]" + superBlow[j] + "[-]" : superBlow[j].ToString());
        }
        if (isUsed) sb.Append("[-]");
        return sb.ToString();
    }

    private void setPanelsEnabled(bool enabled)
    {
        // Destroyed panels compare to null under Unity and are pruned before their enabled flag is
        // set.
        panels.RemoveAll(panel => panel == null);
        foreach (UIPanel panel in panels) panel.enabled = enabled;
    }

    public bool isVisible()
    {
        // True only while the controls exist and this screen is the current one.
        return fightControl != null && ScreenManager.Instance.getCurrentScreen() == this;
    }

    public void addPanel(UIPanel panel)
    {
        panels.Add(panel);
    }

    public void removePanel(UIPanel panel)
    {
        panels.Remove(panel);
    }

    // The blow the player swiped, shown until the server plays it.
    public void clientHit(int blowId)
    {
        // A new swipe replaces any earlier unplayed blow; only one pending blow is kept.
        pending = blowId;
        update();
    }

    // A blow of the player the server played.
    public void serverHit(int blowId)
    {
        // The played blow is appended and the pending one cleared, whether or not their ids are
        // equal.
        history.Add(blowId);
        pending = 0;
        update();
    }

    public void setBlowHistory(PacketFightSBlows blows)
    {
        // The server's lists replace the local ones, and a null list becomes empty; any pending
        // blow is dropped.
        history = blows.history ?? new List<int>();
        used = blows.used ?? new List<int>();
        pending = 0;
        update();
    }

    public void setTime(int time)
    {
        this.time = time;
        update();
    }

    public void setShowLeaveButton()
    {
        showLeave = true;
        update();
    }

    public void hideLeaveButton()
    {
        showLeave = false;
        update();
    }

    public void destroyFightControl()
    {
        // Destroys the panel object with all controls on it. The registered effect panels are only
        // forgotten, not destroyed.
        if (fightControl != null && fightControl.panel != null) NGUITools.Destroy(fightControl.panel.gameObject);
        fightControl = null;
        panels.Clear();
    }

    // Before a new login: no fight is left.
    public void reset()
    {
        // Unlike destroyFightControl, this also clears the blow, timer and leave state, so the
        // next fight starts empty.
        destroyFightControl();
        history = new List<int>();
        used = new List<int>();
        pending = 0;
        showLeave = false;
        time = 0;
    }
}
