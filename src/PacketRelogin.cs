/// <summary>
/// On handling, logs and recreates the user, character, clan and compass singletons. It then clears
/// the location, shop, message box, mail and chat state and resets the fight screen.
/// </summary>
public class PacketRelogin : Packet {
    public PacketRelogin() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log((object)"PacketRelogin!!!");
        UserState.recreate();
        CharacterState.recreate();
        ClanManager.recreate();
        Compass.recreate();
        LocationManager.Instance.clear();
        ShopManager.Instance.clear();
        ScreenMsgBox.Instance.clearFull();
        ScreenMail.Instance.clear();
        ScreenContactBaseChat.Instance.clear();
        ScreenFight.Instance.reset();
    }
}
