/// <summary>
/// Holds a quest id, the pressed button number and a location id, all set at construction; handling
/// it takes no action.
/// </summary>
internal class PacketQuestButtonPress : Packet {
    public int questId;
    public int buttonNumber;
    public int locationId;
    
    public PacketQuestButtonPress(int questId, int buttonNumber, int locationId) {
        this.questId = questId;
        this.buttonNumber = buttonNumber;
        this.locationId = locationId;
    }
    public override void doJob(PacketContext context) {
    }
}
