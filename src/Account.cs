// A saved game account (login and password the client logs in with), one record of AccountManager's file.
public class Account : SavedData
{
	public string Login;
	public string Password;
	public string Name;
	public int Level;
	public int Race;
	public long Timestamp;

	public override string ToString()
	{
		return Login + SEP + Password + SEP + Name + SEP + Level + SEP + Race + SEP + Timestamp;
	}

	public override void setFromString(string str)
	{
		string[] a = stringToArray(str);
		Login = a[0];
		Password = a[1];
		Name = a[2];
		Level = int.Parse(a[3]);
		Race = int.Parse(a[4]);
		Timestamp = long.Parse(a[5]);
	}
}
