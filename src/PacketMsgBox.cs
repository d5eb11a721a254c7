/// <summary>
/// Describes a message box with its buttons and options. On handling it is queued on ScreenMsgBox,
/// except in the editor with id -6, where it is only logged.
/// </summary>
public class PacketMsgBox : Packet {
    public int id;
    public string text;
    public int[] buttonsIds;
    public string[] buttonsLabels;
    public bool notFight;
    public bool block;
    public bool local;
    public Quest quest;
    public PacketMsgBox() {
    }
    public override void doJob(PacketContext context) {
        // This log line needs buttonsIds to be non-null.
        if (UnityEngine.Application.isEditor && this.id == -6) {
            UnityEngine.Debug.Log("PacketMsgBox[ id: " + this.id + "; text: " + this.text + "; buttonCount: " + this.buttonsIds.Length);
        } else {
            ScreenMsgBox.Instance.addMsgBox(this);
        }
    }
}
