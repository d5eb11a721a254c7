/// <summary>
/// On handling, logs, unlocks the screen and shows the personage management screen as root, unless
/// that screen is already current.
/// </summary>
public class PacketLoginError : Packet {
    public PacketLoginError() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log("PacketLoginError");
        ScreenParent.screenUnlock();
        ScreenManager screens = ScreenManager.Instance;
        ScreenParent currentScreen = screens.getCurrentScreen();
        if (currentScreen != ScreenPersonageManage.Instance) {
            ScreenPersonageManage.Instance.showAsRoot(screens);
        }
	}
}
