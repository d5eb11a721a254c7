/// <summary>
/// Holds a user id set at construction; handling it takes no action.
/// </summary>
public class PacketIgnoreListRemove : Packet {
    public long userId;
    
    public PacketIgnoreListRemove(long userId) {
        this.userId = userId;
    }
    public override void doJob(PacketContext context) {
    }
}
