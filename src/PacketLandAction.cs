/// <summary>
/// The constructor stores the enum as its int value, so REGISTER is kept as 1 and UNREGISTER as 2;
/// handling does nothing.
/// </summary>
public class PacketLandAction : Packet {
    public int action;
    
    public PacketLandAction(Type action) {
        this.action = (int)action;
    }
    public override void doJob(PacketContext context) {
    }
    
    public enum Type : int
    {
        REGISTER = 1, 
        UNREGISTER = 2,
    }
}
