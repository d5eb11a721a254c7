/// <summary>
/// Holds an id and a text set at construction; handling it takes no action.
/// </summary>
public class PacketMailSend : Packet {
    public long id;
    public string text;
    
    public PacketMailSend(long id, string text) {
        this.id = id;
        this.text = text;
    }
    public override void doJob(PacketContext context) {
    }
}
