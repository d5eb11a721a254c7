/// <summary>
/// Binds an account that already has an e-mail to another one; the same form as ScreenEmailSimpleBind.
/// </summary>
public class ScreenEmailRebind : ScreenEmailSimpleBind
{
    private static readonly ScreenEmailRebind _instance = new ScreenEmailRebind();

    public static new ScreenEmailRebind Instance { get { return _instance; } }

    protected override string textKey { get { return "email_rebind_text"; } }
}
