/// <summary>
/// On handling, logs the location and type ids, then removes that type from the location's shop
/// through ShopManager.
/// </summary>
public class PacketShopThingRemove : Packet {
    public int locationId;
    public int typeId;
    public PacketShopThingRemove() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log((object)("PacketShopThingRemove locationId: " + locationId + " typeId: " + typeId));
        ShopManager.Instance.removeThingType(locationId, typeId);
    }
}
