/// <summary>
/// Location id with private availability and level fields; it has no behavior.
/// </summary>
public class PacketLocationTransactionItem {
    public int locationId;
    private bool available;
    private int minLevel;
    public PacketLocationTransactionItem() {
    }
}
