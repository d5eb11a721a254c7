/// <summary>
/// Carries one land's owner, day, state, share and the user lists for qualification, attack and
/// defence. On handling it logs a short summary and passes itself to ScreenLandWait.showLand.
/// </summary>
public class PacketLand : Packet {
    public int loc;
    public int clan;
    public string name;
    public int day;
    public PacketLand.State state;
    public PacketLand.Share share;
    public int attackId;
    public string attackName;
    public System.Collections.Generic.List<PacketUser> qualification;
    public long fightId;
    public System.Collections.Generic.List<PacketUser> defend;
    public System.Collections.Generic.List<PacketUser> attack;
    public PacketLand() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log((object)string.Concat(new object[]{"PacketLand: ", loc, " owner: ", name, " day: ", day, " state: ", state}));
        ScreenLandWait.Instance.showLand(this);
    }
    public enum Share : int {
        CLOSE = 0,
        OPEN = 1,
        REGISTERED = 2,
    }
    /// <summary>
    /// State values run from 0 to 6 in this order, so INFO is the zero default.
    /// </summary>
    public enum State : int {
        INFO = 0,
        QUALIFICATION_REG = 1,
        QUALIFICATION = 2,
        CAPTURE_WAIT = 3,
        CAPTURE_REG = 4,
        CAPTURE = 5,
        CLOSED = 6,
    }
}
