/// <summary>
/// Logs the error and tells the active fight screen that joining failed.
/// </summary>
public class PacketFightJoinError : Packet {

	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketFightJoinError.doJob");
		ScreenActiveFight.Instance.fightJoinError();
	}
}
