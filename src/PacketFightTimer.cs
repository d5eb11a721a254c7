/// <summary>
/// Sets the fight screen's time only when a fight screen instance exists.
/// </summary>
public class PacketFightTimer : Packet {
	public int time;
	
	public override void doJob (PacketContext context) {
		if(ScreenFight.Instance != null) {
			ScreenFight.Instance.setTime(time);
		}
	}
}
