/// <summary>
/// Holds a mail thread. Handling reverses its mail list in place before passing the thread to the
/// contact chat screen, and addMessage appends at the end of the list.
/// </summary>
public class PacketMailThread : Packet {
	public long id;
	public string name;
	public bool receiving;
	public System.Collections.Generic.List<Mail> mail;

	public PacketMailThread() {
	}

	public override void doJob(PacketContext context) {
		mail.Reverse();
		ScreenContactBaseChat chat = ScreenContactBaseChat.Instance;
		chat.addMailThread(this);
	}

	public void addMessage(Mail message){
		mail.Add(message);
	}
}
