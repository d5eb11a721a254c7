/// <summary>
/// On handling, logs the thread id and adds the single mail to that thread on the contact chat
/// screen.
/// </summary>
public class PacketMailThreadAdd : Packet {
    public long id;
    public Mail mail;
    public PacketMailThreadAdd() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log("PacketMailThreadAdd: " + this.id);
        ScreenContactBaseChat.Instance.addMessage(this.id, this.mail);
    }
}
