[System.Serializable]
public class PacketLocationName : Packet {
    public int locationId;
    public string locationName;
    public string imageName;
    public int sceneId;
    public int minLevel;
    public bool robbery;
    public bool capture;
    public int awardClan;
    public int awardHero;
    
    /// <summary>
    /// packetId is fixed to 1 here, and ToString sets it back to 1 if it has been zeroed.
    /// </summary>
    public PacketLocationName() {
        this.packetId = 1;
    }
    
    public override void doJob(PacketContext context) {
        LocationManager.Instance.setLocation(this);
    }
    
    public override string getPacketUID() {
        return PacketType.LOCATION_NAME + "_" + this.locationId;
    }
    
    public override void setFromString(string str) {
        string[] parameters = SavedData.stringToArray(str);
        // Pre-increment leaves element 0 unread, matching ToString, which writes the base text
        // before the first field. So locationId comes from element 1 and awardHero from element 9.
        // Fewer than 10 elements throws IndexOutOfRangeException, and a non-numeric field throws
        // FormatException.
        int index = 0;
        this.locationId = int.Parse(parameters[++index]);
        this.locationName = parameters[++index];
        this.imageName = parameters[++index];
        this.sceneId = int.Parse(parameters[++index]);
        this.minLevel = int.Parse(parameters[++index]);
        // bool.Parse accepts the True/False text that StringBuilder.Append writes for a bool.
        this.robbery = bool.Parse(parameters[++index]);
        this.capture = bool.Parse(parameters[++index]);
        this.awardClan = int.Parse(parameters[++index]);
        this.awardHero = int.Parse(parameters[++index]);
    }
    
    public override string ToString() {
        if (this.packetId == 0) {
            this.packetId = 1;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder(777);
        sb.Append(base.ToString());
        sb.Append('\u0001').Append(this.locationId);
        sb.Append('\u0001').Append(this.locationName);
        sb.Append('\u0001').Append(this.imageName);
        sb.Append('\u0001').Append(this.sceneId);
        sb.Append('\u0001').Append(this.minLevel);
        sb.Append('\u0001').Append(this.robbery);
        sb.Append('\u0001').Append(this.capture);
        sb.Append('\u0001').Append(this.awardClan);
        sb.Append('\u0001').Append(this.awardHero);
        return sb.ToString();
    }
}
