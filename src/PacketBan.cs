/// <summary>
/// Plain record of a ban's integer id and its name.
/// </summary>
public class PacketBan
{
	public int id;
	public string name;
}
