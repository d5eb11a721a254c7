/// <summary>
/// Carries an email string from its constructor, and doJob only logs it.
/// </summary>
public class PacketEmail : Packet {
	public string email;
	
	public PacketEmail(string email) {
		this.email = email;
	}
		
	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketEmail: " + email);
	}
}
