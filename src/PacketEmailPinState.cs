/// <summary>
/// Applies the email pin state: it stores the state in AccountManager, enables the account button
/// and gives the email to the verify screen. It then switches screens depending on the state and
/// the current screen.
/// </summary>
public class PacketEmailPinState : Packet {
	public State state;
	public string email;
		
	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketEmailPinState: " + state + ", " + email);
		AccountManager.Instance.AccountButtonEnabled = true;
		
		AccountManager.Instance.PinState = state;
		ScreenEmailBindVerify.Instance.setEmail(email);
		
		ScreenManager manager = ScreenManager.Instance;
		ScreenParent parent = manager.getCurrentScreen();
		// On PIN, the verify screen replaces any of the three bind screens. From any other screen
		// nothing moves.
		if(state == State.PIN) {
			if(parent == ScreenEmailRebind.Instance || 
			   parent == ScreenEmailSimpleBind.Instance ||
			   parent == ScreenEmailStartPin.Instance) {
				ScreenParent.screenUnlock();
				manager.popAndHideCurrentScreen();
				ScreenEmailBindVerify.Instance.show(manager);
			}			
		} else if(state == State.TO_MANY_ATTEMPTS) {
			// On too many attempts, only the verify screen leads to ScreenPersonageManage.
			if(parent == ScreenEmailBindVerify.Instance) {
				ScreenPersonageManage.Instance.show(manager);
			}
		}		
	}
	
	public enum State {
		NO_PIN = 0,
		PIN = 1,
		TO_MANY_ATTEMPTS = 2
	}
}
