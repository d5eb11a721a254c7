/// <summary>
/// Holds an int status; handling it takes no action.
/// </summary>
public class PacketStartNewRegistrationResponse : Packet {
    public int status;
    public PacketStartNewRegistrationResponse() {
    }
    public override void doJob(PacketContext context) {
    }
}
