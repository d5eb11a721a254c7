/// <summary>
/// Passes its cancel state, either no opponents or opponent fled, to the robbery screen.
/// </summary>
public class PacketClanRobberyCancel : Packet {
	public State state;
	
	public override void doJob (PacketContext context) {
		ScreenClanRobbery.Instance.ambushServerCancel(state);
	}
	
	public enum State {
		NO_OPPONENTS = 1,
		OPPONENT_FLED = 2
	}
}
