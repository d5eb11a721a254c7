/// <summary>
/// Holds one account's credentials and profile. On handling it converts itself to an Account and
/// saves it, and only when the save returns true does it send an analytics event with the account
/// name.
/// </summary>
public class PacketLogin : Packet {
    public string name;
    public string login;
    public string password;
    public int race;
    public int level;
    public long lastLogin;
    public bool init;
    public PacketLogin() {
    }
    public PacketLogin(string name, string login, string password, int level, bool init) {
        this.name = name;
        this.login = login;
        this.password = password;
        this.level = level;
        this.init = init;
    }
    public override void doJob(PacketContext context) {
        Account account = this.toAccount();
        bool saved = AccountManager.saveAccount(account);
        if (saved) {
            HardwareWrapper.sendGAEvent("School", "Finished", account.Name);
        }
    }
    /// <summary>
    /// Copies login, password, name, level, race and lastLogin into a new Account; init is not
    /// carried over.
    /// </summary>
    public Account toAccount() {
        Account account = new Account();
        account.Login = this.login;
        account.Password = this.password;
        account.Name = this.name;
        account.Level = this.level;
        account.Race = this.race;
        account.Timestamp = this.lastLogin;
        return account;
    }
    /// <summary>
    /// base.ToString() fills the text labelled as packetId.
    /// </summary>
    public override string ToString() {
        return "PacketLogin [packetId: " + base.ToString() + ", name: " + this.name + ", login: " + this.login + ", password: " + this.password + ", level: " + this.level + ", race: " + this.race + ", lastLogin: " + this.lastLogin + ']';
    }
}
