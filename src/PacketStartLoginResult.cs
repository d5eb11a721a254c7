/// <summary>
/// Holds an int result code; handling it takes no action.
/// </summary>
public class PacketStartLoginResult : Packet {
    public int result;
    public PacketStartLoginResult() {
    }
    public override void doJob(PacketContext context) {
    }
}
