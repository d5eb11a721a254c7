/// <summary>
/// On handling, passes the revision number and the context to RevisionManager.stopDiff.
/// </summary>
public class PacketRevision : Packet {
    public long revision;
    public PacketRevision() {
    }
    public PacketRevision(long revision) {
        this.revision = revision;
    }
    public override void doJob(PacketContext context) {
        RevisionManager.stopDiff(revision, context);
    }
}
