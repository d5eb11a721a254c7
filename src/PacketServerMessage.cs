/// <summary>
/// On handling, turns the server text into a message box with one button, id 2, labelled with the
/// localized exit text. It also sets stopReconnect on the network manager before queuing the box.
/// </summary>
public class PacketServerMessage : Packet {
    public string message;
    public PacketServerMessage() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log((object)"PacketServerMessage");
        PacketMsgBox msgBox = new PacketMsgBox();
        msgBox.id = ScreenMsgBox.SERVER_MESSAGE_STOP;
        msgBox.text = message;
        int[] buttonsIds = new int[1] { 2 };
        msgBox.buttonsIds = buttonsIds;
        string[] buttonsLabels = new string[1] { Localization.Get("exit") };
        msgBox.buttonsLabels = buttonsLabels;
        NetworkManagerAsync.instance.stopReconnect = true;
        ScreenMsgBox.Instance.addMsgBox(msgBox);
    }
}
