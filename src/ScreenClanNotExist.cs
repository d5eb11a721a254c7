/*
 * Builds the screen for a player with no clan. It shows a text with the join and create conditions
 * read from ClanManager, a name input, and a create button that is disabled when
 * ClanManager.CanCreate is false. A click checks the player's level, then the name pattern, and
 * only then asks for confirmation. Confirming locks the screen and sends the create request.
 * clanCreateResponse unlocks the screen and either shows the server's error or stores the new clan
 * id and, if this screen is still on top, swaps it for ScreenClan.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Shown to a player without a clan: the create and join conditions and a form to create a clan.
/// </summary>
public class ScreenClanNotExist : ScreenParent
{
    private static readonly ScreenClanNotExist _instance = new ScreenClanNotExist();

    public static ScreenClanNotExist Instance { get { return _instance; } }

    /// <summary>
    /// Kept from create so that onCreateClick can read the typed name.
    /// </summary>
    private UIInput nameInput;
    private Style style;
    private Style inputStyle;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Clan");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        ClanManager clan = ClanManager.Instance;
        int butW, butH, textY;
        Vector4 inputRect;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            textY = -ScaleUtils.scaledPosition(70);
            // Only the y part of inputRect is reused here: -2 * y becomes the info label's width,
            // so an unscaled -130 gives 260.
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -130f, -28, 130));
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            textY = -ScaleUtils.scaledPosition(110);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -293f, -38, 293));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        // Three lines: the no-clan text, the join level, and the create level with its price.
        string text = Localization.Get("clan_not_exist") + "\n"
            + FormatUtils.localizeFormat("clan_join_level_format", clan.JoinLevel) + "\n"
            + FormatUtils.localizeFormat("clan_create_format", clan.CreateLevel, FormatUtils.formatMoney(0, clan.CreatePrice));
        UILabel info = ScreenUtils.addLabel(panelScreen.gameObject, "info", style, text, UIWidget.Pivot.Center, -2 * (int)inputRect.y, 4, 1);
        info.transform.localPosition = new Vector3(0, textY);

        InputControl input = ScreenUtils.addInput(panelScreen.gameObject, info.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 20,
                                                  UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None,
                                                  "clan_name", inputStyle);
        nameInput = input.input;

        ImageButtonControl create = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "createClan", "a1_button-scale", "a1_button-scale-selected",
                                                                     butW, butH, buttonStyle, "create_clan");
        // The button is centred two button heights below the panel's centre.
        ScreenUtils.setPosition(create.gameObject, UIWidget.Pivot.Center, new Vector3(0, -2 * butH, 0));
        create.button.addClickEvent(onCreateClick);
        // The button is built and wired in every case; when CanCreate is false it is only greyed
        // out through disableFull.
        if (!clan.CanCreate)
        {
            create.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }
    }

    private void onCreateClick()
    {
        // A null value becomes empty, and outer spaces are trimmed before the length and pattern
        // checks.
        string name = nameInput.value == null ? string.Empty : nameInput.value.Trim();
        // The level check runs before the name check, so a player below the level sees the level
        // dialog even when the name is also bad.
        if (UserState.Instance.Level < ClanManager.Instance.CreateLevel)
        {
            ScreenMsgBox.showLowLevelClanDialog(ClanManager.Instance.CreateLevel);
        }
        else if (!Regex.IsMatch(name, "^[\\w\\- ]{3,20}$"))
        {
            // Reached when the trimmed name fails the pattern: 3 to 20 characters, each a .NET
            // word character (a letter of any script, a digit or an underscore), a hyphen or a
            // space. "Red Wolves" passes; "ab" and "a.b" fail.
            ScreenMsgBox.showWrongClanNameDialog();
        }
        else
        {
            // The lock and the request run only if the player confirms in the dialog; the trimmed
            // name is captured for that moment.
            ScreenMsgBox.showCreateClanDialog(name, delegate
            {
                // The screen stays locked until the create result arrives.
                ScreenParent.screenLock(ScreenManager.Instance);
                NetworkManagerAsync.instance.sendClanCreate(name);
            });
        }
    }

    /// <summary>
    /// Server answer to the create request: an error text is shown as is; otherwise the new clan
    /// replaces this screen.
    /// </summary>
    public void clanCreateResponse(int clanId, string error)
    {
        // The unlock comes first so that it happens on both the error path and the success path.
        ScreenParent.screenUnlock();
        if (!string.IsNullOrEmpty(error))
        {
            ScreenMsgBox.showOkDialog(error);
            return;
        }
        // The id is stored even when this screen is no longer on top; only the screen swap depends
        // on that.
        ClanManager.Instance.Id = clanId;
        ScreenManager sm = ScreenManager.Instance;
        if (sm.getCurrentScreen() == this)
        {
            // This screen is popped before ScreenClan is shown, so back from the clan screen does
            // not return to the create form.
            sm.popAndHideCurrentScreen();
            ScreenClan.show();
        }
    }
}
