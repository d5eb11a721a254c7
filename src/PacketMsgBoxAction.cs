/// <summary>
/// Holds the message box id and the pressed button id; handling it takes no action.
/// </summary>
public class PacketMsgBoxAction : Packet {
    public int msgBoxId;
    public int buttonId;
    
    public PacketMsgBoxAction(int msgBoxId, int buttonId) {
        this.msgBoxId = msgBoxId;
        this.buttonId = buttonId;
    }
    public override void doJob(PacketContext context) {
    }
}
