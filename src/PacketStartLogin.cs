/// <summary>
/// Holds a login and a password set at construction; handling it takes no action.
/// </summary>
public class PacketStartLogin : Packet {
    public string login;
    public string password;
    public PacketStartLogin(string login, string password) {
        this.login = login;
        this.password = password;
    }
    public override void doJob(PacketContext context) {
    }
}
