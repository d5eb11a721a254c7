/// <summary>
/// Holds a data string, which can be set at construction; handling it takes no action.
/// </summary>
public class PacketStartData : Packet {
    public string data;
    public PacketStartData() {
    }
    public PacketStartData(string data) {
        this.data = data;
    }
    public override void doJob(PacketContext context) {
    }
}
