/// <summary>
/// On handling, adds the type to the location's shop, and raises its buy count by one only when
/// that add returns true.
/// </summary>
public class PacketShopThingAdd : Packet {
    public int locationId;
    public int typeId;
    public PacketShopThingAdd() {
    }
    public override void doJob(PacketContext context) {
        if (ShopManager.Instance.addThingType(locationId, typeId)) {
            BuyManager.Instance.addCount(typeId, locationId, 1);
        }
    }
}
