using System.Collections.Generic;

// The accounts saved between runs (through SavedData): the one sendHello logs in with, and the ones bound to an e-mail;
// also the e-mail pin state of this session.
public class AccountManager
{
	private const string fileName = "accounts.dat";

	private static AccountManager instance;

	public static AccountManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AccountManager();
			}
			return instance;
		}
	}

	public bool AccountButtonEnabled = true;
	public PacketEmailPinState.State PinState = PacketEmailPinState.State.NO_PIN;

	private string email;
	private string defaultLogin;
	private List<Account> accounts;

	// The file holds a first line "email SEP defaultLogin", then one account a line. sendHello reads it on the socket's
	// thread.
	private void load()
	{
		lock (this)
		{
			if (accounts == null)
			{
				read();
			}
		}
	}

	private void read()
	{
		accounts = new List<Account>();
		string[] lines = SavedData.readFromFile(fileName);
		if (lines == null || lines.Length == 0)
		{
			return;
		}
		string[] head = SavedData.stringToArray(lines[0]);
		email = head[0];
		defaultLogin = head[1];
		for (int i = 1; i < lines.Length; i++)
		{
			Account account = new Account();
			account.setFromString(lines[i]);
			accounts.Add(account);
		}
	}

	private void save()
	{
		SavedData.saveToFile(email + '\u0001' + defaultLogin + SavedData.STR_SEP + SavedData.listToString(accounts), fileName);
	}

	public static List<Account> getAccounts()
	{
		Instance.load();
		return Instance.accounts;
	}

	public static string getEmail()
	{
		Instance.load();
		return Instance.email;
	}

	public static Account getDefaultAccount()
	{
		Instance.load();
		return Instance.accounts.Find(a => a.Login == Instance.defaultLogin);
	}

	// Keeps the account (replacing one of the same login) as the one to log in with; true when it was not saved before.
	public static bool saveAccount(Account account)
	{
		AccountManager m = Instance;
		m.load();
		int i = m.accounts.FindIndex(a => a.Login == account.Login);
		if (i >= 0)
		{
			m.accounts[i] = account;
		}
		else
		{
			m.accounts.Add(account);
		}
		m.defaultLogin = account.Login;
		m.save();
		return i < 0;
	}

	public static void removeAccounts()
	{
		AccountManager m = Instance;
		m.load();
		m.accounts.Clear();
		m.email = null;
		m.defaultLogin = null;
		m.save();
	}

	// The accounts bound to email, as the server lists them; none of them is logged in with until one is chosen.
	public static void saveGlobalAccount(string email, List<Account> accounts)
	{
		AccountManager m = Instance;
		m.load();
		m.email = email;
		m.accounts = new List<Account>(accounts);
		m.save();
	}
}
