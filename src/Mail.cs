/// <summary>
/// Plain data for one mail entry: name, long timestamp, two flags and text.
/// </summary>
public class Mail
{
	public string name;
	public long dateMillis;
	public bool inState;
	public string text;
	public bool unread;
}
