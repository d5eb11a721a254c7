/// <summary>
/// On handling, shows the level at path, then calls GooglePurchaseNotificator.sendAllNotifications.
/// </summary>
public class PacketInitOk : Packet {
    public string path;
    public PacketInitOk() {
    }
	
	public override void doJob(PacketContext context) {
        context.showLevel(this.path);
        GooglePurchaseNotificator.sendAllNotifications();
    }	
}
