/// <summary>
/// Holds a user id set at construction; handling it takes no action.
/// </summary>
public class PacketIgnoreListAdd : Packet {
    public long userId;
    
    public PacketIgnoreListAdd(long userId) {
        this.userId = userId;
    }
    public override void doJob(PacketContext context) {
    }
}
