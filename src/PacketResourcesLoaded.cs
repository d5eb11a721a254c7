/// <summary>
/// On handling, clears the resources version send flag and saves settings, then shows the
/// downloaded notice, with the bonus flag set when bonusSum exceeds zero.
/// </summary>
public class PacketResourcesLoaded : Packet {
    public int level;
    public int bonusSum;
    public PacketResourcesLoaded() {
    }
    public PacketResourcesLoaded(int level) {
        this.level = level;
    }
    public override void doJob(PacketContext context) {
        Settings.sendNeedToSendResourcesVersion(false);
        Settings.save();
        ScreenMsgBox.showResourcesDownloaded(bonusSum > 0);
    }
}
