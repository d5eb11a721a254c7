/// <summary>
/// Holds a name and an email, which can be set at construction; handling it takes no action.
/// </summary>
public class PacketStartNewRegistration : Packet {
    public string name;
    public string email;
    public PacketStartNewRegistration() {
    }
    public PacketStartNewRegistration(string name, string email) {
        this.name = name;
        this.email = email;
    }
    public override void doJob(PacketContext context) {
    }
}
