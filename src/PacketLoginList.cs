/// <summary>
/// Carries the stored accounts for an email. One constructor packs Account objects into PacketLogin
/// items, and handling rebuilds Accounts from those items. Handling first clears the stored
/// accounts. It then either routes an email that has no items to a pin screen, or saves the
/// received accounts and shows the personage management screen.
/// </summary>
public class PacketLoginList : Packet {
    public string email;
    public string pin;
    public System.Collections.Generic.List<PacketLogin> items;
    public PacketLoginList() {
    }
    /// <summary>
    /// Only login and password are copied for each account, and a null accounts list throws.
    /// </summary>
    public PacketLoginList(string email, System.Collections.Generic.List<Account> accounts) {
        this.email = email;
        this.items = new System.Collections.Generic.List<PacketLogin>(accounts.Count);
        using (System.Collections.Generic.List<Account>.Enumerator enumerator = accounts.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                Account current = enumerator.Current;
                PacketLogin item = new PacketLogin {
                    login = current.Login,
                    password = current.Password
                };
                this.items.Add(item);
            }
        }
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log("PacketLoginList: " + (this.items == null ? 0 : this.items.Count));
        // Accounts are removed before any branch runs, so every path, including the early return,
        // leaves the previous list cleared.
        AccountManager.removeAccounts();
        if (!string.IsNullOrEmpty(this.email)) {
            // With a non-empty email and no items, a PinState of PIN shows the bind verify screen
            // and any other state starts the pin flow for this email. Nothing is saved in either
            // case.
            if (items == null || this.items.Count == 0) {
                if (AccountManager.Instance.PinState == PacketEmailPinState.State.PIN) {
                    ScreenEmailBindVerify.Instance.show(ScreenManager.Instance);
                } else {
                    ScreenEmailStartPin.show(this.email);
                }
                return;
            }
        }
        // With an empty email and null items, nothing happens beyond the removal above.
        if (this.items != null) {
            System.Collections.Generic.List<Account> list = new System.Collections.Generic.List<Account>(this.items.Count);
            using (System.Collections.Generic.List<PacketLogin>.Enumerator enumerator = this.items.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PacketLogin current = enumerator.Current;
                    Account account = current.toAccount();
                    list.Add(account);
                }
            }
            AccountManager.saveGlobalAccount(this.email, list);
            ScreenParent.screenUnlock();
            ScreenPersonageManage.Instance.showAsRoot(ScreenManager.Instance);
        }
    }
}
