/*
 * Builds the character screen on each show: show picks fonts by screen size, and create lays out a
 * scroll list of the accounts AccountManager keeps, next to an e-mail field and three buttons. A
 * row click goes to login, which locks the screen and sends that row's stored name, login and
 * password. The loggingIn flag, shared by login, show and hide, lets hide release only a lock that
 * this screen took and still holds. The e-mail button sends the trimmed field together with all
 * saved accounts. The load and bind buttons are greyed out while
 * AccountManager.Instance.AccountButtonEnabled is false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters saved on this device (AccountManager): a row logs in with it. An e-mail typed in asks
/// the server for the characters bound to it (PacketLoginList answers); the account can be bound to an
/// e-mail, and a new hero made on ScreenStartSelect.
/// </summary>
public class ScreenPersonageManage : ScreenParent
{
    /// <summary>
    /// One shared instance, so fields such as loggingIn and emailInput carry over from one show to
    /// the next.
    /// </summary>
    private static readonly ScreenPersonageManage _instance = new ScreenPersonageManage();

    public static ScreenPersonageManage Instance { get { return _instance; } }

    // Set while a login of this screen is awaited with the screen locked; PacketLoginError unlocks, a good login leaves it.
    private bool loggingIn;
    private UIInput emailInput;
    private Style style;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("characters");
        base.show(_sm);
        // Shown again after a failed login, which PacketLoginError has already unlocked.
        loggingIn = false;
        // G480 gets the smaller fonts (16 and 18 pt, against 22 and 24 elsewhere); both styles
        // must exist before create, because every label and button there uses them.
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 16 : 22, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        // Sizes are given in reference pixels and then scaled: a row is 38 on G480 and 50
        // otherwise before ScaleUtils.scaledPosition.
        int rowH = ScaleUtils.scaledPosition(small ? 38 : 50);
        int butW = ScaleUtils.scaledPosition(small ? 193 : 287), butH = ScaleUtils.scaledPosition(small ? 45 : 64);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject p = panelScreen.gameObject;
        // The characters fill the left part, the e-mail and the other buttons the right.
        UISprite bg = ScreenUtils.addSlicedSprite(p, "a1_bg", "a1_bg", 2, 2);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 20, -230) : new Vector4(-77, 30, 30, -340)));
        // Gives the background a collider of its own size, so it takes part in NGUI touch
        // handling.
        NGUITools.AddWidgetCollider(bg.gameObject);
        // A single-column grid whose cells are bg.width by rowH, so each account row spans the
        // whole list.
        ScrollView view = ScreenUtils.addScrollView(p, bg.transform, Vector4.zero, 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
                                                    "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        List<Account> accounts = AccountManager.getAccounts();
        foreach (Account account in accounts)
        {
            // A fresh local for each pass, so each row's click delegate captures its own account;
            // older C# compilers share the foreach variable among closures.
            Account a = account;
            // The row text is the name, two spaces, then the localized level word and the number,
            // for example "Name  Level 12".
            ImageButtonControl row = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "character-" + a.Name, "a1_line", "a1_line-selected", bg.width, rowH,
                                                                      style, a.Name + "  " + Localization.Get("level") + " " + a.Level, false);
            string marker = FormatUtils.raceMarker(a.Race);
            // raceMarker can return null, and then the row has no icon; otherwise the icon sits at
            // the row's left edge, half the width left of its centre.
            if (marker != null) ScreenUtils.addSprite(row.gameObject, "marker", marker, UIWidget.Pivot.Left, 2).transform.localPosition = new Vector3(-bg.width / 2, 0);
            row.button.addClickEvent(delegate { login(a); });
            // Lets a drag that starts on a row scroll the list.
            view.addDragScrollView(row.gameObject);
        }
        // Lays out the grid once all rows are added.
        view.reposition();

        // Centre of the right-hand button column: half the screen width, minus half a button,
        // minus the top-left inset; 287 / 2 is integer division, giving 143.
        float x = ScreenUtils.screenWidth / 2 - butW / 2 - ScreenUtils.topLeft.x;
        string email = AccountManager.getEmail();
        // Shows the saved e-mail, or the localized placeholder when there is none.
        UILabel emailLabel = ScreenUtils.addLabel(p, "emailTitle", style, string.IsNullOrEmpty(email) ? Localization.Get("email") : email, UIWidget.Pivot.Bottom);
        emailLabel.transform.localPosition = new Vector3(x, 2.5f * butH);
        // The field hangs below the label, one button wide, and takes at most 64 characters with
        // an e-mail keyboard.
        InputControl input = ScreenUtils.addInput(p, emailLabel.transform, new Vector4(0, -butW / 2, -butH * 2 / 3, butW / 2), new Vector4(0, 0.5f, 0, 0.5f), 64,
                                                  UIInput.InputType.Standard, UIInput.KeyboardType.EmailAddress, UIInput.Validation.None, "email", style);
        input.gameObject.name = "emailInput";
        emailInput = input.input;
        ImageButtonControl load = addButton(p, "emailCharacters", "email_characters", butW, butH, new Vector3(x, butH), onEmailCharactersClick);
        // The click reads the e-mail again instead of using the value read at build time, so it
        // picks the simple bind screen or the rebind screen by the current state.
        ImageButtonControl bind = addButton(p, "bindEmail", string.IsNullOrEmpty(email) ? "email_bind" : "email_rebind", butW, butH, new Vector3(x, 0), delegate
        {
            if (string.IsNullOrEmpty(AccountManager.getEmail())) ScreenEmailSimpleBind.Instance.show(ScreenManager.Instance);
            else ScreenEmailRebind.Instance.show(ScreenManager.Instance);
        });
        if (!AccountManager.Instance.AccountButtonEnabled)
        {
            disable(load);
            disable(bind);
        }
        addButton(p, "newCharacter", "new_character", butW, butH, new Vector3(x, -butH * 1.5f), delegate { ScreenStartSelect.Instance.show(ScreenManager.Instance); });
    }

    private ImageButtonControl addButton(GameObject parent, string name, string key, int w, int h, Vector3 position, EventDelegate.Callback onClick)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, name, "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, key);
        button.transform.localPosition = position;
        button.button.addClickEvent(onClick);
        return button;
    }

    /// <summary>
    /// Only the first click takes the lock; further clicks while waiting send another login without
    /// locking a second time.
    /// </summary>
    private void login(Account account)
    {
        if (!loggingIn)
        {
            loggingIn = true;
            ScreenParent.screenLock(ScreenManager.Instance);
        }
        NetworkManagerAsync.instance.sendLogin(account.Name, account.Login, account.Password, ScreenParent.getLocationId(), true);
    }

    private void onEmailCharactersClick()
    {
        // A null value counts as empty, and surrounding whitespace is dropped; an empty field
        // returns without locking or sending anything.
        string email = emailInput.value == null ? string.Empty : emailInput.value.Trim();
        if (email.Length == 0) return;
        // Locked until PacketLoginList answers; it unlocks with the list or goes on to the e-mail PIN screens.
        ScreenParent.screenLock(ScreenManager.Instance);
        NetworkManagerAsync.instance.sendLoginList(email, AccountManager.getAccounts());
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        // Releases the lock taken in login if no login answer has released it yet.
        if (loggingIn)
        {
            loggingIn = false;
            ScreenParent.screenUnlock();
        }
    }
}
