/// <summary>
/// Holds screen size, platform, locale, identifiers and referrer for the device; handling it takes
/// no action.
/// </summary>
internal class PacketInitInfo : Packet {
    public int screenWidth;
    public int screenHeight;
    public string platform;
    public string userAgent;
    public string locale;
    public string uid;
    public string email;
    public string pushToken;
    public string referrer;
    public PacketInitInfo() {
    }
    public override void doJob(PacketContext context) {
    }
}
