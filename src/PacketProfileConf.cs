/// <summary>
/// Applies profile option flags. On handling it casts each int to its UserState option enum. It
/// then blocks network packet processing and starts a local resource check for the character's
/// current level.
/// </summary>
public class PacketProfileConf : Packet {
    public int hunter;
    public int invite;
    public int message;
    public int messagePush;
    public PacketProfileConf() {
    }
    public PacketProfileConf(int hunter, int invite, int message, int messagePush) {
        this.hunter = hunter;
        this.invite = invite;
        this.message = message;
        this.messagePush = messagePush;
    }
    public override void doJob(PacketContext context) {
        UserState user = UserState.Instance;
        // Enum casts accept any int, so values outside the declared members are stored as they
        // are.
        user.HunterHelpOptionFlag = (UserState.HunterHelpOption)hunter;
        user.FriendshipOptionFlag = (UserState.FriendshipOption)invite;
        user.MessageOptionFlag = (UserState.MessageOption)message;
        user.MessagePushOptionFlag = (UserState.MessagePushOption)messagePush;
        NetworkManagerAsync.instance.setBlockProcessing(true);
        CheckResourcesLocal checkResources = new CheckResourcesLocal(CharacterState.Instance.level);
        checkResources.Start();
    }
}
