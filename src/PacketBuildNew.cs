/*
 * Stops reconnects and queues a new-build message box with two buttons.
 */
using JsonFx.Json;

public class PacketBuildNew : Packet {
	public string href;
	
	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketBuildNew");
		PacketMsgBox packet = new PacketMsgBox();
		packet.id = ScreenMsgBox.NEW_BUILD_ID;
		packet.text = Localization.Get("new_build_id_msg");
		int[] ids = new int[]{1, 2};
		packet.buttonsIds = ids;
		// There are three labels for two ids: the third entry carries href after the "download"
		// and "exit" labels.
		string[] labels = new string[]{"download", "exit", href};
		packet.buttonsLabels = labels;
		NetworkManagerAsync.instance.stopReconnect = true;
		ScreenMsgBox.Instance.addMsgBox(packet);
	}
}
