/*
 * Shows six on/off buttons stacked down the screen. create reads the four profile flags from
 * UserState into locals once. Each option's click sends all four values with only its own flipped.
 * sendProfileConf writes them back into UserState before sending, and the refresh that addButton
 * runs after every click rebuilds the screen, so the locals and labels pick up the new values.
 * Music and sound clicks toggle Settings, pass the new state to Audio and save.
 */
using UnityEngine;

/// <summary>
/// The player's settings: music and sounds (kept by Settings and applied to Audio), and the four profile options of
/// PROFILE_CONF as the server last sent them, each switched between off (0) and on (1) and sent back together.
/// </summary>
public class ScreenSettings : ScreenParent
{
    private static readonly ScreenSettings _instance = new ScreenSettings();

    public static ScreenSettings Instance { get { return _instance; } }

    private Style style;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("settings");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        int w = ScaleUtils.scaledPosition(small ? 300 : 440), h = ScaleUtils.scaledPosition(small ? 42 : 60);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject p = panelScreen.gameObject;
        UserState user = UserState.Instance;
        // The flags become plain ints; any value other than 0 shows as on, and a click then sends
        // 0. For example, a hunter flag of 2 reads "on", and one click turns it to 0.
        int hunter = (int)user.HunterHelpOptionFlag, invite = (int)user.FriendshipOptionFlag;
        int message = (int)user.MessageOptionFlag, messagePush = (int)user.MessagePushOptionFlag;
        // Counts the buttons made so far; addButton takes it by ref and increments it, which sets
        // each button's row.
        int n = 0;
        addButton(p, "music", Settings.isMusic(), w, h, ref n, delegate
        {
            Audio.setMusicEnabled(Settings.toggleMusic());
            Settings.save();
        });
        addButton(p, "sounds", Settings.isSounds(), w, h, ref n, delegate
        {
            Audio.setSoundsEnabled(Settings.toggleSounds());
            Settings.save();
        });
        // Each delegate captures the locals read above; they stay current only because every click
        // rebuilds the screen and re-reads UserState.
        addButton(p, "option_hunter_help", hunter != 0, w, h, ref n, delegate { sendProfileConf(hunter == 0 ? 1 : 0, invite, message, messagePush); });
        addButton(p, "option_invite", invite != 0, w, h, ref n, delegate { sendProfileConf(hunter, invite == 0 ? 1 : 0, message, messagePush); });
        addButton(p, "option_message", message != 0, w, h, ref n, delegate { sendProfileConf(hunter, invite, message == 0 ? 1 : 0, messagePush); });
        addButton(p, "option_message_push", messagePush != 0, w, h, ref n, delegate { sendProfileConf(hunter, invite, message, messagePush == 0 ? 1 : 0); });
    }

    // The n-th switch from the top, showing its state; a click applies it and shows the screen again.
    private void addButton(GameObject parent, string key, bool on, int w, int h, ref int n, EventDelegate.Callback onClick)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, key, "a1_button-scale", "a1_button-scale-selected", w, h, style,
                                                                     Localization.Get(key) + ": " + Localization.Get(on ? "on" : "off"), false);
        // Buttons start 120 scaled pixels below the top and step down 1.2 heights each; with h =
        // 60 the third button (n = 2) sits 144 below the first, leaving gaps of 0.2 h.
        button.transform.localPosition = new Vector3(0, ScreenUtils.screenHeight / 2 - ScaleUtils.scaledPosition(120) - n * h * 1.2f);
        button.button.addClickEvent(delegate
        {
            onClick();
            // Runs after onClick so the rebuilt screen shows the changed state.
            ScreenManager.Instance.refreshIfCurrent(this);
        });
        n++;
    }

    private static void sendProfileConf(int hunter, int invite, int message, int messagePush)
    {
        UserState user = UserState.Instance;
        // UserState takes the new values at once, without waiting for a server answer, so the
        // refreshed screen already shows them.
        user.HunterHelpOptionFlag = (UserState.HunterHelpOption)hunter;
        user.FriendshipOptionFlag = (UserState.FriendshipOption)invite;
        user.MessageOptionFlag = (UserState.MessageOption)message;
        user.MessagePushOptionFlag = (UserState.MessagePushOption)messagePush;
        NetworkManagerAsync.instance.sendProfileConf(hunter, invite, message, messagePush);
    }
}
