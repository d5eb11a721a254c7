[System.Serializable]
public class PacketShop : Packet {
    public int shopId;
    public float factorBuy;
    public float factorSell;
    public float factorPlatinaBuy;
    public float factorPlatinaSell;
    public System.Collections.Generic.List<int> types;
    /// <summary>
    /// packetId is fixed to 3, and ToString sets it back to 3 if it has been zeroed.
    /// </summary>
    public PacketShop() {
        this.packetId = 3;
    }
    public override void doJob(PacketContext context) {
        try {
            ShopManager.Instance.updateShop(this.shopId, this);
        } catch (System.Exception ex) {
            UnityEngine.Debug.LogError(ex);
            UnityEngine.Debug.Log("ERROR in ShopManager.Instance.updateShop shopId=" + this.shopId);
        }
    }
    public override string getPacketUID() {
        return PacketType.SHOP + "_" + this.shopId;
    }
    public override string ToString() {
        if (this.packetId == 0) {
            this.packetId = 3;
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(777);
        stringBuilder.Append(base.ToString());
        stringBuilder.Append('\u0001').Append(this.shopId);
        stringBuilder.Append('\u0001').Append(this.factorBuy);
        stringBuilder.Append('\u0001').Append(this.factorSell);
        stringBuilder.Append('\u0001').Append(this.factorPlatinaBuy);
        stringBuilder.Append('\u0001').Append(this.factorPlatinaSell);
        // types is written as one field through arrayToString, and a null list throws here.
        stringBuilder.Append('\u0001').Append(SavedData.arrayToString(this.types.ToArray()));
        return stringBuilder.ToString();
    }
    public override void setFromString(string str) {
        string[] array = SavedData.stringToArray(str);
        int num = 0;
        // num += 1 steps the same way as pre-increment, so shopId is element 1 and types is
        // element 6. float.Parse and Append both use the current culture.
        this.shopId = int.Parse(array[num += 1]);
        this.factorBuy = float.Parse(array[num += 1]);
        this.factorSell = float.Parse(array[num += 1]);
        this.factorPlatinaBuy = float.Parse(array[num += 1]);
        this.factorPlatinaSell = float.Parse(array[num += 1]);
        int[] array2 = SavedData.stringToIntArray(array[num += 1]);
        // The list is rebuilt from scratch; 7 is only its starting capacity.
        this.types = new System.Collections.Generic.List<int>(7);
        int[] array3 = array2;
        for (int i = 0; i < array3.Length; i++) {
            int item = array3[i];
            this.types.Add(item);
        }
    }
}
