/*
 * A single shared message box that shows one modal dialog at a time on the ScreenManager's
 * message-box panel. Entries that arrive as PacketMsgBox objects are queued: addMsgBox appends
 * them, and show() picks one and turns its labels into left and right callbacks.
 * show(ScreenManager) then pushes the box, locks the screen and builds the panel through create().
 * Pressing a queued button goes through actionButton, which reports the choice to the server and
 * calls the private hide(), and that calls check() to bring up the next entry. The static helpers
 * skip the queue: they fill message and buttons through the setters and call show(ScreenManager)
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

public class ScreenMsgBox : ScreenParent
{
    /// <summary>
    /// Ids compared against PacketMsgBox.id. addMsgBox shows these three negative ids at once, even
    /// while the Init or Start scene is loaded.
    /// </summary>
    public static readonly int NEW_BUILD_ID = -5;
    public static readonly int SERVER_MESSAGE_STOP = -6;
    public static readonly int INIT_MESSAGE_ID = -7;
    /// <summary>
    /// The remaining ids each get special handling in show() or actionButton, such as potion
    /// re-enable, a level-up sound, resource download, or redirection to the quest screen.
    /// </summary>
    public static readonly int FIGHT_EFFECT = 5;
    public static readonly int NEW_LEVEL_ID = 43;
    public static readonly int SUBMIT_BONUS_DAILY = 45;
    public static readonly int RESOURCES_UPDATE = 46;
    public static readonly int QUEST_SCREEN = 47;

    /// <summary>
    /// Created once when the type initializes; every static helper goes through this instance, so
    /// only one dialog's fields exist at any time.
    /// </summary>
    private static readonly ScreenMsgBox _instance = new ScreenMsgBox();
    /// <summary>
    /// Pending boxes in arrival order. show() takes the first entry whose notFight is false before
    /// falling back to list[0], and entries leave only by reference through actionButton, the left
    /// and right delegates, or hide(int).
    /// </summary>
    private List<PacketMsgBox> list = new List<PacketMsgBox>();

    /// <summary>
    /// Null means no dialog is being set up or displayed, which is how addMsgBox decides whether a
    /// new entry can appear right away; clear() resets it.
    /// </summary>
    private string message;

    /// <summary>
    /// create() draws two buttons only when both callbacks are set. Otherwise it draws a single
    /// button and prefers the right callback when it is set.
    /// </summary>
    private EventDelegate.Callback rightAction;
    private string rightText;

    private EventDelegate.Callback leftAction;
    private string leftText;

    /// <summary>
    /// Root panel of the displayed box, created in create() and destroyed in hide(ScreenManager);
    /// sounds and the treasury input attach to it or its scroll view after show.
    /// </summary>
    private UIPanel uipanel;
    /// <summary>
    /// Static so it outlives the box that announces it; null whenever no download prompt is
    /// waiting.
    /// </summary>
    private static List<AssetTable.AssetRecord> downloadList = null;

    /// <summary>
    /// Scroll view holding the message label; showFillUpTreasuryDialog adds its input here, so it
    /// is only usable after create() has run.
    /// </summary>
    ScrollView view;

    /// <summary>
    /// The queued entry on screen. The delegates built in show() read this field when clicked, not
    /// a copy taken at build time, so they see whatever it holds then.
    /// </summary>
    PacketMsgBox currentMsgBox;

    /// <summary>
    /// True between show(ScreenManager) and the private hide(); hideCurrent relies on it to avoid
    /// tearing down a box that is not up.
    /// </summary>
    private bool showed;

    /// <summary>
    /// Rebuilt on every show(ScreenManager) for the current screen size; create(), fit() and the
    /// treasury input read them.
    /// </summary>
    private Style textStyle;
    private Style buttonStyle;
    private Style inputStyle;

    public static ScreenMsgBox Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Resets only the text and button fields; the queue, currentMsgBox and showed are left as they
    /// are.
    /// </summary>
    private void clear()
    {
        message = null;
        rightAction = null;
        rightText = null;
        leftAction = null;
        leftText = null;
    }

    /// <summary>
    /// Replaces the queue with a new empty list and forgets the fields, but does not destroy a
    /// panel or pop the box from the ScreenManager.
    /// </summary>
    public void clearFull()
    {
        clear();
        showed = false;
        list = new List<PacketMsgBox>();
    }

    /// <summary>
    /// Always queues. Whether the entry appears now depends on the case: the special ids show
    /// immediately, other ids wait while the Init or Start scene is loaded, and elsewhere they show
    /// only if no message is set. Waiting entries surface on the next check() or hide().
    /// </summary>
    public void addMsgBox(PacketMsgBox msgBox)
    {
        list.Add(msgBox);
        if (msgBox.id == NEW_BUILD_ID
            || msgBox.id == SERVER_MESSAGE_STOP
            || msgBox.id == INIT_MESSAGE_ID)
        {
            show();
        }
        else if(Application.loadedLevelName.Equals("Init"))
        {
        }
        else if(Application.loadedLevelName.Equals("Start"))
        {
        }
        else if (message == null)
        {
            show();
        }
    }

    /// <summary>
    /// Public retry of the queue. hide() also calls it, so each closed box hands over to the next
    /// pending one.
    /// </summary>
    public void check()
    {
        show();
    }

    /// <summary>
    /// buttonId is an index into msgBox.buttonsIds, 0 for the left button and 1 for the right
    /// button, as passed by the delegates in show().
    /// </summary>
    private void actionButton(int buttonId, PacketMsgBox msgBox)
    {
        if (buttonId < 0 && buttonId != SERVER_MESSAGE_STOP) return;
        // For the fight-effect box, the second button re-enables potion use and turns the belt on
        // before the server hears of the choice.
        if (msgBox.id == FIGHT_EFFECT && buttonId == 1) {
            NetworkManagerAsync.instance.getPacketContext().fightStateManager.setCanUsePot (true);
            ScreenFight.Instance.fightControl.setBeltOn ();
        }

        // Sends the server-side id stored at that index; with buttonsIds {3, 7}, index 1 sends 7.
        // The entry is removed before hide() because hide() ends in check(), which would otherwise
        // pick the same entry again.
        NetworkManagerAsync.instance.sendMsgBoxAction(msgBox.id, msgBox.buttonsIds[buttonId]);
        list.Remove(msgBox);
        hide();
      
        // Runs after hide(), so the next queued box may already be on screen; the stored asset
        // list is handed on and then forgotten.
        if (msgBox.id == ScreenMsgBox.RESOURCES_UPDATE)
        {
            CheckResourcesLocal.RedirectToDownload(downloadList);
            downloadList = null;
        }

        // A new-level box starts a fresh resource check for the character's current level once it
        // has been answered.
        if (msgBox.id == NEW_LEVEL_ID)
        {
            CheckResourcesLocal checkResourcesLocal = new CheckResourcesLocal(CharacterState.Instance.level);
            checkResourcesLocal.Start();
        }

        // hide() unlocked the screen, so a blocking entry locks it again after its button is
        // pressed; showResourcesDownload queues such an entry.
        if(msgBox.block)
        {
            screenLock(ScreenManager.Instance);
        }
    }

    /// <summary>
    /// Does nothing while this box is already the current screen, which keeps only one dialog
    /// visible. With the list [A notFight, B], B is chosen in any scene. With [A notFight] alone, A
    /// shows only outside the Fight scene and the fight-result screen; otherwise nothing appears
    /// and A waits.
    /// </summary>
    private void show()
    {
        if (ScreenManager.Instance.getCurrentScreen() == this) return;
        if (list.Count == 0) return;
        currentMsgBox = null;
        bool isLoadedLevel = Application.loadedLevelName.Equals("Fight") || 
            ScreenManager.Instance.getCurrentScreen() == ScreenFightResult.Instance;
        foreach (PacketMsgBox msgBox in list)
        {
            if (!msgBox.notFight)
            {
                currentMsgBox = msgBox;
                break;
            }
        }
        if (currentMsgBox == null && isLoadedLevel == false)
        {
            currentMsgBox = list[0];
        }
        if (currentMsgBox == null)
        {
            return;
        }
        // Quest entries are handed to ScreenQuestInfo instead of being drawn as a message box.
        if (currentMsgBox.id == QUEST_SCREEN) {
            ScreenQuestInfo.show (currentMsgBox.quest);
            return;
        }
        clear();
        message = currentMsgBox.text;
        // The first label always becomes the left button, so every queued entry needs at least one
        // label.
        leftText = currentMsgBox.buttonsLabels[0];
        leftAction = delegate
        {
            // For new-build and server-stop boxes the left button talks to no server. If a third
            // label exists it is opened as a URL; otherwise the screen darkens and the application
            // quits. The entry is then dropped locally.
            if (currentMsgBox.id == NEW_BUILD_ID
                || currentMsgBox.id == SERVER_MESSAGE_STOP)
            {
                if (currentMsgBox.buttonsLabels.Count() > 2)
                {
                    Application.OpenURL(currentMsgBox.buttonsLabels[2]);
                }
                else
                {
                    screenDarkActionOnQuit(ScreenManager.Instance, delegate {Application.Quit();});
                }
                list.Remove(currentMsgBox);
                hide();
            }
            else
            {
                actionButton(0, currentMsgBox);
            }
        };
        // A right button exists only when the entry carries more than one button id, and it then
        // uses the second label.
        if (currentMsgBox.buttonsIds.Count() > 1)
        {
            rightText = currentMsgBox.buttonsLabels[1];
            rightAction = delegate 
            {
                // On a new-build box the right button quits the application instead of reporting
                // index 1.
                if (currentMsgBox.id == NEW_BUILD_ID)
                {
                    screenDarkActionOnQuit(ScreenManager.Instance, delegate { Application.Quit(); });
                    list.Remove(currentMsgBox);
                    hide();
                }
                else
                {
                    actionButton(1, currentMsgBox);
                }
            };
        }
        // Must come after the fields above are filled, because create() reads message, both labels
        // and both callbacks.
        show(ScreenManager.Instance);
        if (currentMsgBox.id == NEW_LEVEL_ID)
        {
            // The level-up sound attaches to uipanel, which exists only once the call above has
            // built the panel.
            ScreenUtils.addSound(uipanel.gameObject, "new_level", true);
        }
    }

    /// <summary>
    /// Used by the static helpers, which must call show(ScreenManager) afterwards; nothing here
    /// queues or displays.
    /// </summary>
    public void setRightButton(string text, EventDelegate.Callback action)
    {
        rightAction = action;
        rightText = text;
    }

    public void setLeftButton(string text, EventDelegate.Callback action)
    {
        leftAction = action;
        leftText = text;
    }

    public void setMessage(string message)
    {
        this.message = message;
    }

    /// <summary>
    /// The G480 screen size gets smaller fonts (16/14/20 against 24/18/26). The other sizes also
    /// give the message style an extra offset vector. The box is then pushed onto the manager, the
    /// screen is locked, and the panel is built.
    /// </summary>
    public override void show(ScreenManager _sm)
    {
        if(_sm.gSize == GSize.G480)
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 14, "000000");
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D");
        }
        else  
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 18, "000000", UILabel.Effect.None, Color.black, Vector2.one, new Vector2(0, 5));
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D");
        }

        _sm.pushMsgBox(this);

        screenLock(_sm);

        create(_sm);
        showed = true;
    }

    /// <summary>
    /// Only removes visuals and input locks. Popping from the manager, clearing fields and
    /// advancing the queue happen in the private hide().
    /// </summary>
    public override void hide(ScreenManager sm)
    {
        screenUnlock();

        screenUnDark();
        if (uipanel != null)
        {
            NGUITools.Destroy(uipanel.gameObject);
        }
    }

    /// <summary>
    /// Lets outside code dismiss a specific queued box; it does nothing when no queued box is
    /// displayed or the displayed one has another id.
    /// </summary>
    public void hide(int msgBoxId)
    {
        if (currentMsgBox != null && currentMsgBox.id == msgBoxId)
        {
            list.Remove(currentMsgBox);
            hide();
        }
    }

    /// <summary>
    /// Order matters. The entry reference and fields are cleared and the box is popped before
    /// check() runs, so the next queued entry starts from empty fields rather than the old
    /// callbacks.
    /// </summary>
    private void hide()
    {
        currentMsgBox = null;
        ScreenManager sm = ScreenManager.Instance;
        hide(sm);
        clear();
        sm.popMsgBox();
        showed = false;
        check();
    }

    /// <summary>
    /// Static guard so callers can dismiss whatever is up without checking state first.
    /// </summary>
    public static void hideCurrent()
    {
        if(Instance.showed)
            Instance.hide();
    }

    /// <summary>
    /// The first two branches have the same effect. Escape runs the right callback whenever one is
    /// set, and the left callback only on single-button boxes built from it. For queued two-button
    /// entries, that means index 1 is reported to the server.
    /// </summary>
    public override void onEscapePressed()
    {
        if (rightAction != null && leftAction != null)
        {
            rightAction();
        }
        else if (rightAction != null)
        {
            rightAction();
        }
        else if (leftAction != null)
        {
            leftAction();
        }
    }

    /// <summary>
    /// Builds the background sized to the message, the scroll view with the label, and then one or
    /// two buttons anchored to the background.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        UIPanel _panelMsgBox = _sm._panelMsgBox;
        GSize gSize = _sm.gSize;

		int minWidth;
		int minHeight;
		Vector4 widgetScaled;
		Vector4 textOffset;
        if(gSize == GSize.G480) 
        {
            // Screen size minus a scaled margin gives the limits the growth loop below checks
            // against.
            minWidth = ScreenUtils.screenWidth - ScaleUtils.scaledPosition(88);
            minHeight = ScreenUtils.screenHeight - ScaleUtils.scaledPosition(140);
            widgetScaled = ScaleUtils.scaledVector(new Vector4(87, -158, -87, 158));
            textOffset = ScaleUtils.scaledVector(new Vector4(-30, 40, 30, -40));
        }
        else 
        {
            minWidth = ScreenUtils.screenWidth - ScaleUtils.scaledPosition(164);
            minHeight = ScreenUtils.screenHeight - ScaleUtils.scaledPosition(200);
            widgetScaled = ScaleUtils.scaledVector(new Vector4(97, -198, -97, 198));
            textOffset = ScaleUtils.scaledVector(new Vector4(-30, 40, 30, -40));
        }
        uipanel = ScreenUtils.addPanel(_panelMsgBox.gameObject, "SystemPanel", 0);
        uipanel.depth = 2;
        Vector4 widgetAnchors = new Vector4(0.5f, 0.5f, 0.5f, 0.5f);

        // Anchored once at the default size here, and again after the growth loop may have changed
        // widgetScaled.
        UISprite uisprite = ScreenUtils.addSlicedSprite(uipanel.gameObject, "bg", "a4_roll", 2, 2);
        UIWidget widgetBg = uisprite;
        AnchorsUtils.unified(widgetBg, uipanel.transform, widgetScaled, widgetAnchors);

        bool changed = false;
        string msg = FormatUtils.hyper(message);
        // The inner size is twice the background offset plus twice the text offset. If scaling
        // leaves the values unchanged on the larger size, width = 97·2 + (−30)·2 = 134 and height
        // = 198·2 + (−40)·2 = 316.
        int widgetWidth = (int)(widgetScaled.x * 2 + textOffset.x * 2);
        int widgetHeight = (int)(widgetScaled.w * 2 + textOffset.w * 2);
        bool fits = fit(msg, widgetHeight, widgetWidth);
        // Steps are 10% of the starting size and stay fixed across iterations; for 134 that is
        // 13.4, cast to 13 per pass.
        float stepH = 0.1f * widgetHeight;
        float stepW = 0.1f * widgetWidth;
        // Each pass grows each dimension whose flag is false by one step, re-tests the fit and
        // marks the box as changed. A flag turns true once the dimension or its next step would
        // pass the limit it is compared with. The loop ends when the text fits or both flags are
        // true.
        while (!fits) {
            bool ownH = widgetHeight > minWidth || (widgetHeight + stepH > minWidth);
            bool ownW = widgetWidth > minHeight || (widgetWidth + stepW > minHeight);
            if (ownH && ownW) {
                break;
            }
            widgetHeight += !ownH ? (int) stepH : 0;
            widgetWidth += !ownW ? (int) stepW : 0;
            fits = fit(msg, widgetHeight, widgetWidth);
            changed = true;
        }

        if (changed) {
            // Rebuilds the anchor offsets from the grown size, using integer halves, and subtracts
            // textOffset to restore the margin. A width of 160 and a height of 350 give (80, −175,
            // −80, 175) − (−30, 40, 30, −40) = (110, −215, −110, 215).
            widgetScaled = new Vector4(widgetWidth / 2, -widgetHeight / 2, -widgetWidth / 2, widgetHeight / 2) - textOffset;
        }

        AnchorsUtils.unified(widgetBg, uipanel.transform, widgetScaled, widgetAnchors);
        NGUITools.AddWidgetCollider(uisprite.gameObject);

        // The scroll area sits inside the background, inset by textOffset, and the scrollbar is
        // placed half the sprite's width from the centre, on its right edge.
        view = ScreenUtils.addScrollView(uipanel.gameObject, uisprite.transform, textOffset);
        view.scrollBar.transform.localPosition = new Vector3(uisprite.width / 2, 0);
        // Centred when no growth was needed or growth made the text fit; text that still overflows
        // keeps the default pivot and scrolls.
        if (!changed || fits) {
            view.scrollView.contentPivot = UIWidget.Pivot.Center;
        }
        GameObject bgo = view.table.gameObject;
        // NGUI's finalClipRegion.z is the clip width, so the label wraps to the visible scroll
        // width.
        UILabel uilabel = ScreenUtils.addLabel(bgo, "msg", textStyle, msg, UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z, 0, 1);
        view.addDragScrollView(uilabel.gameObject);

        // Lays the table out again now that the label exists, so the content size and scrolling
        // are correct.
        view.reposition();

        // Three button placements relative to the background: one centred single button and a left
        // and right pair. The branch below picks between them.
        Vector4 axisyWidgetScaled, axisyWidgetLScaled, axisyWidgetRScaled;

        if(gSize == GSize.G480)
        {
            axisyWidgetScaled = ScaleUtils.scaledVector(new Vector4(0, -51, -45, 51));
            axisyWidgetLScaled = ScaleUtils.scaledVector(new Vector4(0, -102, -45, -2));
            axisyWidgetRScaled = ScaleUtils.scaledVector(new Vector4(0, 2, -45, 102));
        }
        else
        {
            axisyWidgetScaled = ScaleUtils.scaledVector(new Vector4(0, -77.5f, -65, 77.5f));
            axisyWidgetLScaled = ScaleUtils.scaledVector(new Vector4(0, -150, -65, -3));
            axisyWidgetRScaled = ScaleUtils.scaledVector(new Vector4(0, 3, -65, 150));
        }

        widgetAnchors = new Vector4(0, 0.5f, 0, 0.5f);

        // Both buttons appear only when both callbacks are set; otherwise the single button uses
        // the right callback if it has one, else the left.
        if (rightAction != null && leftAction != null)
        {
            ImageButtonControl sbr = ScreenUtils.addImageSlicedButton(uipanel.gameObject, "buttonRight", "a1_button-scale", "a1_button-scale", 2, 2, buttonStyle, rightText, false);
            sbr.button.addClickEvent(rightAction);
            AnchorsUtils.unified(sbr.uisprite, uisprite.transform, axisyWidgetRScaled, widgetAnchors);
            ImageButtonControl sbl = ScreenUtils.addImageSlicedButton(uipanel.gameObject, "buttonLeft", "a1_button-scale", "a1_button-scale", 2, 2, buttonStyle, leftText, false);
            sbl.button.addClickEvent(leftAction);
            AnchorsUtils.unified(sbl.uisprite, uisprite.transform, axisyWidgetLScaled, widgetAnchors);
        }
        else
        {
            EventDelegate.Callback action;
            string label;
            if (rightAction != null)
            {
                action = rightAction;
                label = rightText;
            }
            else
            {
                action = leftAction;
                label = leftText;
            }
            ImageButtonControl sb = ScreenUtils.addImageSlicedButton(uipanel.gameObject, "button", "a1_button-scale", "a1_button-scale", 2, 2, buttonStyle, label, false);
            sb.button.addClickEvent(action);
            AnchorsUtils.unified(sb.uisprite, uisprite.transform, axisyWidgetScaled, widgetAnchors);
        }
    }

    /// <summary>
    /// Loads the message style and the candidate region into NGUIText's shared static settings.
    /// maxLines 0 means no line limit. WrapText then reports whether the whole text fits, and the
    /// wrapped output itself is discarded.
    /// </summary>
    private bool fit(string msg, int w, int h) {
        NGUIText.fontSize = textStyle.fontSize;
        NGUIText.regionWidth = w;
        NGUIText.regionHeight = h;
        NGUIText.encoding = true;
        NGUIText.dynamicFont = textStyle.font;
        NGUIText.spacingX = 1;
        NGUIText.symbolStyle = NGUIText.SymbolStyle.Colored;
        NGUIText.fontScale = 1;
        NGUIText.maxLines = 0;
        NGUIText.alignment = NGUIText.Alignment.Left;
        NGUIText.Update();
        string caption;
        return NGUIText.WrapText(msg, out caption);
    }

    /// <summary>
    /// Needs both the flag and a live panel reference, since showed alone does not prove the panel
    /// was built.
    /// </summary>
    public bool isShowed()
    {
        return showed && uipanel != null;
    }

    // СУПЕР ОКНА



    public static void showRepairDialog(PacketThing thing, PacketThingType type, System.Action repairAccepted)
    {
        UserState user = UserState.Instance;
        // The cost is the first price times the missing durability over twice the maximum, scaled
        // by RepairRate. With a price of 100, a maximum of 50, a current value of 30 and a rate of
        // 1, the cost is 100·20/100·1 = 20.
        int repairCost = (int)(type.cost[0] * (type.durabilityMax - thing.durabilityCurrent) / (2 * type.durabilityMax) * user.RepairRate);
        string msg = FormatUtils.localizeFormat("repair_msg_text", type.name, FormatUtils.formatMoney(0, repairCost));
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        // Money is checked when the button is pressed. If it falls short, the box closes and the
        // bank offer opens. Otherwise the repair is sent, the money and durability are updated
        // locally, the caller is notified, and the box closes.
        Instance.setLeftButton(label, delegate
        {
            if (repairCost > user.MoneyGame) 
            {
                Instance.hide();
                showNotEnoughMoneyDialog();
            }
            else
            {
                NetworkManagerAsync.instance.sendThingRepair(thing.thingId, repairCost, thing.durabilityCurrent);
                user.minusMoney(0, repairCost);
                updateMoney();
                thing.durabilityCurrent = type.durabilityMax;
                repairAccepted.Invoke();
                Instance.hide();
            }
        });
        label = Localization.Get("no");
        // "No" only closes; Escape triggers this same right callback.
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showFillUpTreasuryDialog(System.Action<String> callback)
    {
        string msg = Localization.Get("treasury_dialog");
        Instance.setMessage(msg);

        // Declared before the button so the left delegate can read it when clicked; it is assigned
        // only after show, because view exists only then.
        InputControl input = null;
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            // The box closes first and the callback receives the raw text of the integer-validated
            // field.
            callback(input.input.value);
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });
        
        Instance.show(ScreenManager.Instance);

        int h;
        if (ScreenManager.Instance.gSize == GSize.G480)
        {
            h = ScaleUtils.scaledPosition(30);
        }
        else
        {
            h = ScaleUtils.scaledPosition(38);
        }
        // Added into the scroll table under the message, sized to the clip width, then the table
        // is laid out again so it appears below the label.
        input = ScreenUtils.addInput(Instance.view.table.gameObject, null, Vector4.zero, Vector4.zero, 0, UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer, "enter_money", Instance.inputStyle, null);
        input.sprite.pivot = UIWidget.Pivot.Left;
        input.sprite.width = (int)(Instance.view.panel.finalClipRegion.z);
        input.sprite.height = h;
        input.sprite.depth = 1;
        input.label.depth = 2;
        Instance.view.reposition();
    }


    public static void showReconnect()
    {
        showReconnect("connect_error_reconnect");
    }

    /// <summary>
    /// The label argument is a localization key and is then reused for the button texts. Left
    /// reconnects and right leaves via a blackout exit; both close the box.
    /// </summary>
    public static void showReconnect(string label)
    {
        string msg = Localization.Get(label);
        Instance.setMessage(msg);
        label = Localization.Get("reconnect");
        Instance.setLeftButton(label, delegate
        {
            NetworkManagerAsync.instance.reconnectAgain();
            Instance.hide();
        });
        label = Localization.Get("exit");
        Instance.setRightButton(label, delegate
        {
            Instance.hide();
            ScreenManager.Instance.exitWithBlackout();
        });
        Instance.show(ScreenManager.Instance);
    }

    public static void showFightLeave()
    {
        string msg = Localization.Get("fight_leave");
        Instance.setMessage(msg);
        string label = Localization.Get("leave");
        Instance.setLeftButton(label, delegate
        {
            // Leaving only hides the fight screen's leave button here, then closes the dialog.
            ScreenFight.Instance.hideLeaveButton();
            Instance.hide();
        });
        label = Localization.Get("close");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showSaleDialog(Shop shop, PacketThingType type, PacketThing thing, System.Action saleAction)
    {
        int realPrice = shop.priceSellReal(type);
        int gamePrice = shop.priceSellGame(type);
        string msg = FormatUtils.localizeFormat("sale_msg_text", type.name, FormatUtils.formatMoney(realPrice, gamePrice));
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        // The box closes before the sale action is passed through the in-fight check.
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            Instance.checkInFightConstrain(saleAction);
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showThingBuyDialog(Shop shop, PacketThingType type)
    {
        int realPrice = shop.priceBuyReal(type);
        int gamePrice = shop.priceBuyGame(type);
        string msg = FormatUtils.localizeFormat("buy_msg_text", type.name, FormatUtils.formatMoney(realPrice, gamePrice));
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        // Confirmation forwards BuyManager's buy callback through the same in-fight check used for
        // sales.
        Instance.setLeftButton(label, delegate 
        {
                Instance.hide();
                Instance.checkInFightConstrain(BuyManager.Instance.buyConfirmed);
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showThingBuyWithExchangeDialog(Shop shop, PacketThingType type, int exchangedPlatinum)
    {
        int realPrice = shop.priceBuyReal(type);
        int gamePrice = shop.priceBuyGame(type);
        // Same flow as the plain buy dialog; the exchanged platinum amount is an extra format
        // argument.
        string msg = FormatUtils.localizeFormat("buy_with_exchange_msg_text", type.name, FormatUtils.formatMoney(realPrice, gamePrice), exchangedPlatinum);
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
                Instance.hide();
                Instance.checkInFightConstrain(BuyManager.Instance.buyConfirmed);

        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showThingBoughtDialog(Shop shop, PacketThingType type)
    {
        int realPrice = shop.priceBuyReal(type);
        int gamePrice = shop.priceBuyGame(type);
        string msg = FormatUtils.localizeFormat("bought_msg_text", type.name, FormatUtils.formatMoney(realPrice, gamePrice));
        Instance.setMessage(msg);
        string label = Localization.Get("ok");
        // A single right button; Escape and a click both close it.
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);

        // Attached after show because uipanel is only built during it.
        ScreenUtils.addSound(Instance.uipanel.gameObject, "buy_v.2", true);
    }

    public static void showShopUnavailableDialog()
    {
        string msg = Localization.Get("shop_unavailable_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("ok");
        Instance.setLeftButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showNotEnoughMoneyDialog()
    {
        string msg = Localization.Get("not_enough_money_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            // Closes the box and opens the bank.
            ScreenBank.show();
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showNotEnoughHealtDialog()
    {
        string msg = Localization.Get("not_enough_health_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("ok");
        Instance.setLeftButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showNotEnoughSpaceDialog(System.Action bagAction)
    {
        string msg = Localization.Get("not_enough_space_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            bagAction();
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Goes through the queue instead of showing at once. notFight makes show() prefer any
    /// fight-allowed entry and hold this one back on fight screens. Its button reaches
    /// actionButton, which sends id −1 with button id 1.
    /// </summary>
    public static void showNotEnoughSpaceDialog()
    {
        string msg = Localization.Get("not_enough_space_simple_msg_text");
        string label = Localization.Get("ok");
        PacketMsgBox msgBox = new PacketMsgBox();
        msgBox.id = -1;
        msgBox.text = msg;
        msgBox.buttonsIds = new int[] { 1 };
        msgBox.buttonsLabels = new string[] { label };
        msgBox.local = true;
        msgBox.notFight = true;

        Instance.addMsgBox(msgBox);
    }

    /// <summary>
    /// Same queued one-button box as the simple not-enough-space dialog, with another text.
    /// </summary>
    public static void showLimitedSpaceDialog()
    {
        string msg = Localization.Get("limited_space_msg_text");
        string label = Localization.Get("ok");
        PacketMsgBox msgBox = new PacketMsgBox();
        msgBox.id = -1;
        msgBox.text = msg;
        msgBox.buttonsIds = new int[] { 1 };
        msgBox.buttonsLabels = new string[] { label };
        msgBox.local = true;
        msgBox.notFight = true;

        Instance.addMsgBox(msgBox);
    }

    public static void showLoginErrorDialog()
    {
        string msg = Localization.Get("login_error_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("ok");
        Instance.setLeftButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showOkDialog(String text)
    {
        Instance.setMessage(text);
        string label = Localization.Get("ok");
        Instance.setLeftButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showThingsBrokenDialog(List<PacketThing> things)
    {
        // The header is followed by a "\n - name" line for each item, so an empty list yields the
        // header alone.
        StringBuilder msgBuilder = new StringBuilder();
        msgBuilder.Append(Localization.Get("things_broken_header"));
        foreach (PacketThing thing in things)
        {
            msgBuilder.Append("\n - ");
            msgBuilder.Append(thing.getThingType().name);
        }

        PacketMsgBox msgBoxObject = new PacketMsgBox();
        msgBoxObject.id = -1;
        msgBoxObject.text = msgBuilder.ToString();
        msgBoxObject.buttonsIds = new int[] { 1 };
        msgBoxObject.buttonsLabels = new string[] { "ok" };
        msgBoxObject.local = true;

        Instance.addMsgBox(msgBoxObject);
    }

    public static void showFirstDefeatDialog()
    {
        // Formatted here before queuing; create() formats the text again when it builds the label.
        string msg = FormatUtils.hyper(Localization.Get("first_defeat"));
        PacketMsgBox msgBox = new PacketMsgBox();
        msgBox.id = -1;
        msgBox.text = msg;
        msgBox.buttonsIds = new int[] { 1 };
        msgBox.buttonsLabels = new string[] { "ok" };
        msgBox.local = true;

        Instance.addMsgBox(msgBox);
    }

    /// <summary>
    /// The helpers from here on that only pass a localized text use showOkDialog's one-button box.
    /// </summary>
    public static void showEmptyHunterListDialog()
    {
        string msg = Localization.Get("empty_hunter_list");
        showOkDialog(msg);
    }

    public static void showNotEnoughEnduranceDialog()
    {
        string msg = Localization.Get("not_enough_endurance_msg_text");
        showOkDialog(msg);
    }

    public static void showBuyGameCurrencyDialog(BankPrice price, System.Action buyAction)
    {
        // realPrice is divided by 100 for display, so 199 shows as 1.99 in realCurrency.
        string msg = FormatUtils.localizeFormat("buy_game_currency_msg_text",
            FormatUtils.formatMoney(price.gameMoney, 0), price.realPrice / 100f, price.realCurrency);
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            // buyAction may be null; the box still closes.
            if (buyAction != null) buyAction();
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showSMSSentDialog()
    {
        string msg = Localization.Get("sms_sent_msg_text");
        showOkDialog(msg);
    }

    public static void showFightNotAllowedDialog()
    {
        string msg = Localization.Get("fight_not_allowed_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            // Accepting closes the box and asks the server to leave the fight with argument 0.
            NetworkManagerAsync.instance.sendFightLeave(0);
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showWrongPhoneFormatDialog()
    {
        string msg = Localization.Get("wrong_phone_format_msg_text");
        showOkDialog(msg);
    }

    public static void showWrongWebMoneyFormatDialog()
    {
        string msg = Localization.Get("wrong_web_money_format_msg_text");
        showOkDialog(msg);
    }


    public static void showCreateClanDialog(string clanName, System.Action callback)
    {
        string msg = FormatUtils.localizeFormat("create_clan_msg_format", clanName);
        // Confirmation-style dialogs share showCallbackDialog's yes and no buttons.
        showCallbackDialog(msg, callback);
    }

    public static void showLowLevelClanDialog(int level)
    {
        string msg = FormatUtils.localizeFormat("low_level_clan_msg_format", level);
        showOkDialog(msg);
    }

    public static void showLeaveClanDialog(System.Action callback)
    {
        string msg = Localization.Get("leave_clan_msg_text");
        showCallbackDialog(msg, callback);
    }

    public static void showBuyTotemDialog(int totem, int totemPrice, int totemFeePrice, int purse, System.Action callback)
    {
        string priceText = FormatUtils.formatGold(totemPrice);
        string feeText = FormatUtils.formatGold(totemFeePrice);
        string purseText = FormatUtils.formatGold(purse);
        string msg = FormatUtils.localizeFormat("buy_totem_msg_format", totem, priceText, feeText, purseText);
        showCallbackDialog(msg, callback);
    }

    public static void showNotEnoughPurseDialog()
    {
        string msg = Localization.Get("not_enough_purse_msg_text");
        showOkDialog(msg);
    }

    /// <summary>
    /// The box closes before the callback runs. Since all dialogs share this instance, a callback
    /// that opens another dialog would otherwise have its new fields wiped by hide().
    /// </summary>
    private static void showCallbackDialog(string text, System.Action callback)
    {
        Instance.setMessage(text);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate 
        {
            Instance.hide();
            callback();
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showDelayedClanLeftDialog(DateTime time)
    {
        // The remaining time until the given moment is measured against server time, not the
        // device clock.
        TimeSpan span = time.Subtract(TimeConverter.currentServerTime());
        StringBuilder builder = new StringBuilder();
        FormatUtils.appendInterval(builder, span);
        string msg = FormatUtils.localizeFormat("delayed_clan_left_msg_format", builder.ToString());
        showOkDialog(msg);
    }

    public static void showWrongClanNameDialog()
    {
        string msg = Localization.Get("wrong_clan_name_msg_text");
        showOkDialog(msg);
    }

    public static void showAmbushStartDialog(System.Action callback)
    {
        string msg = Localization.Get("ambush_msg_text");
        Instance.setMessage(msg);
        string label = Localization.Get("Cancel");
        // The only button is labelled Cancel and runs the callback after closing.
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            callback();
        });

        Instance.show(ScreenManager.Instance);
    }

    public static void showAmbushCanceledDialog(PacketClanRobberyCancel.State cancelState)
    {
        // Closes whatever box is up first so the result message can replace it.
        Instance.hide();
        string msg;
        if (cancelState == PacketClanRobberyCancel.State.NO_OPPONENTS)
        {
            msg = Localization.Get("ambush_no_victims_msg_text");
        }
        else
        {
            msg = Localization.Get("ambush_victim_escape_msg_text");
        }
        showOkDialog(msg);
    }
    
    public static void showExitDialog(System.Action callback)
    {
        string msg = Localization.Get("exit_msg_text");
        showCallbackDialog(msg, callback);
    }

    public static void showNotEnoughExchangeMoneyDialog(System.Action callback)
    {
        string msg = Localization.Get("not_enough_exchange_money_msg_text");
        showCallbackDialog(msg, callback);
    }

    public static void showPlatinumExchangeDialog(int moneyReal, int moneyGame, System.Action<int> callback)
    {
        string msg = FormatUtils.localizeFormat(
            "plat_exchange_msg_format", FormatUtils.formatMoney(moneyReal, 0), FormatUtils.formatMoney(0, moneyGame));
        Instance.setMessage(msg);
        string label = Localization.Get("yes");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            // The callback receives the real-money amount the dialog was built with.
            callback(moneyReal);
        });
        label = Localization.Get("no");
        Instance.setRightButton(label, delegate { Instance.hide(); });

        Instance.show(ScreenManager.Instance);
    }

    public static void showNotValidPurseSumDialog(int goldMax)
    {
        string msg = FormatUtils.localizeFormat("not_valid_purse_sum_msg_format", goldMax);
        showOkDialog(msg);
    }

    public static void showNotFriendClanDialog()
    {
        string msg = Localization.Get("not_friend_clan");
        showOkDialog(msg);
    }

    public static void showRemoveFromClanDialog(string name, System.Action callback)
    {
        string text = FormatUtils.localizeFormat("remove_from_clan_msg_format", name);
        showCallbackDialog(text, callback);
    }

    public static void showBanConfirmDialog(ScreenChat.Message message, PacketBan ban, System.Action<PacketBan> callback)
    {
        string msg = FormatUtils.localizeFormat("ban_confirm_msg_format",
            message.senderName, message.senderLevel, message.message, ban.name);
        Instance.setMessage(msg);
        string label = Localization.Get("Accept");
        Instance.setLeftButton(label, delegate
        {
            Instance.hide();
            // Accepting closes the box and returns the chosen ban to the caller.
            callback(ban);
        });
        label = Localization.Get("Cancel");
        Instance.setRightButton(label, delegate { Instance.hide(); });
        
        Instance.show(ScreenManager.Instance);
    }

    public static void showStyleBrokenDialog(System.Action callback)
    {
        string text = FormatUtils.localizeFormat("style_broken_msg");
        showCallbackDialog(text, callback);
    }

    public static void showTournamentsNotAvailableDialog(int minLevel)
    {
        string msg = FormatUtils.localizeFormat("tournaments_not_available_msg_format", minLevel);
        showOkDialog(msg);
    }

    public static void showAlreadyInTournamentDialog()
    {
        string msg = Localization.Get("already_in_tournament_msg");
        showOkDialog(msg);
    }

    public static void showTooltipDialog()
    {
        string msg = Localization.Get("tooltip_dialog");
        showOkDialog(msg);
    }

    public static void showNotEmailDialog()
    {
        string msg = Localization.Get("not_email_dialog");
        showOkDialog(msg);
    }

    public static void showEmailsNotEqualsDialog()
    {
        string msg = Localization.Get("emails_nequals_dialog");
        showOkDialog(msg);
    }

    public static void showEmailBindTooManyAtemptsDialog()
    {
        string msg = Localization.Get("eb_many_atempts");
        showOkDialog(msg);
    }

    public static void showEmptyThingsListDialog()
    {
        string msg = Localization.Get("empty_list");
        showOkDialog(msg);
    }

    public static void showResourcesDownloaded(bool hasBonusMoney)
    {
        Debug.Log("showResourcesDownloaded " + hasBonusMoney);
        // With bonus money the "_1" text is used, otherwise the "_N" text.
        string key = !hasBonusMoney ? "resources_download_stop_N" : "resources_download_stop_1";
        String msg = Localization.Get(key);
        int mlevel = Settings.getResourcesLevelStart();
        int XlevelX = Settings.getResourcesLevelStop();
        string level;
        // A single level shows as "5" and a range as "5-7"; the same formatting is used for the
        // download prompt below.
        if (mlevel.Equals(XlevelX))
        {
            level = "" + mlevel;
        }
        else
        {
            level = "" + mlevel + "-" + XlevelX;
        }
        // Placeholders in the localized text are replaced by plain string substitution.
        msg = msg.Replace("$LEVEL", level);
        msg = msg.Replace("$NAME", UserState.Instance.Name);

        string label = Localization.Get("ok");

        // Queued with notFight, so this notice waits until no fight screen is current.
        PacketMsgBox msgBox = new PacketMsgBox();
        msgBox.id = -1;
        msgBox.text = msg;
        msgBox.buttonsIds = new int[] { 1 };
        msgBox.buttonsLabels = new string[] { label };
        msgBox.local = true;
        msgBox.notFight = true;

        Instance.addMsgBox(msgBox);
    }

    public static void showResourcesDownload(List<AssetTable.AssetRecord> list)
    {       
        // Stored statically until the box's button is pressed; actionButton then hands it to the
        // download redirect and clears it. A second call before that replaces the stored list,
        // which the box already queued hands on, so no second box is queued.
        bool queued = Instance.list.Exists(box => box.id == RESOURCES_UPDATE);
        // Level bounds are read from the stored list, which is the same list this call just
        // received.
        ScreenMsgBox.downloadList = list;
        int mlevel = CheckResourcesLocal.getListLevelMin(downloadList);
        int XlevelX = CheckResourcesLocal.getListLevelMax(downloadList);
        
        string level;
        if(mlevel.Equals(XlevelX))
        {
            level = "" + mlevel;
        }
        else
        {
            level = "" + mlevel + "-" + XlevelX;
        }
        // Bytes are converted to whole megabytes with Math.Round, which rounds halves to even.
        // 3,670,016 bytes is 3.5 MB and becomes 4, while 2,621,440 bytes is 2.5 MB and becomes 2.
        // Any total that rounds to zero is shown as 1.
        long sizeL = CheckResourcesLocal.getListSize(downloadList);
        if (sizeL > 0)
        {
            sizeL = (int)Math.Round(sizeL * 1.0f / (1024 * 1024));
        }
        if (sizeL == 0)
        {
            sizeL = 1;
        }
        string size = "" + sizeL;
        UserState userState = UserState.Instance;

		String key;
        // The "_N" text is chosen when the user's resource level already reaches the top level in
        // the list, otherwise the "_1" text.
        if(userState.ResourceLevel >= XlevelX)
        {
            key = "resources_download_start_N";
        }
        else
        {
            key = "resources_download_start_1";
        }

        String msg = Localization.Get(key);
        msg = msg.Replace("$LEVEL", level);
        msg = msg.Replace("$SIZE", size);

        string label = Localization.Get("ok");

        PacketMsgBox msgBox = new PacketMsgBox();
        // This id makes actionButton hand downloadList to the download redirect when the button is
        // pressed.
        msgBox.id = RESOURCES_UPDATE;
        msgBox.text = msg;
        msgBox.buttonsIds = new int[] { 1 };
        msgBox.buttonsLabels = new string[] { label };
        msgBox.local = true;
        // Blocking, so the screen stays locked after the button until the download flow takes
        // over.
        msgBox.block = true;

        if (!queued)
            Instance.addMsgBox(msgBox);

    }


}
