/*
 * Holds the managers that packet handlers reach: network, screens and, during a fight, four fight
 * managers. It also switches game scenes by name. setFightComponents hands this context back to
 * three of the fight managers, and unsetFightComponents clears the references here. showLevel maps
 * a path string to either a screen shown in the current scene or a scene load. Before most loads
 * it blocks network processing and stores a ScreenLoad value in screenManager.screenLoad. "Fight"
 * loads asynchronously behind a wait panel using a coroutine on screenManager. QueueItem pairs
 * left and right AnimationData and reports whether either side has a given type.
 */
using UnityEngine;
using System.Collections;
using System;
public class PacketContext
{
	public FightStateManager fightStateManager;
	public FightHeroManager fightHeroManager;
	public FightGuiManager fightGuiManager;
	public FightAmunitionManager fightAmunitionManager;
	public NetworkManagerAsync networkManager;
	public ScreenManager screenManager;
	
	public bool working = false;
	
	public PacketContext (NetworkManagerAsync networkManager, ScreenManager screenManager)
	{
		this.networkManager = networkManager;
		this.screenManager = screenManager;
	}
	
	public void setFightComponents(FightHeroManager fightHeroManager, FightStateManager fightStateManager,
		FightGuiManager fightGuiManager, FightAmunitionManager fightAmunitionManager)
	{
		this.fightHeroManager = fightHeroManager;
		this.fightStateManager = fightStateManager;
		this.fightGuiManager = fightGuiManager;
		this.fightAmunitionManager = fightAmunitionManager;
		
		// Only three managers get the context back; fightAmunitionManager is only stored.
		fightHeroManager.setPacketContext(this);
		fightStateManager.setPacketContext(this);
		fightGuiManager.setPacketContext(this);
	}
	
	public void unsetFightComponents()
	{
		// Clears only this object's references; nothing is called on the managers.
		fightHeroManager = null;
		fightStateManager = null;
		fightGuiManager = null;
		fightAmunitionManager = null;
	}
	
	private IEnumerator loadLevelAsyncC(string levelName)
	{ 
		// The same outlined style is used either way; the font is 14 on G480 screens and 18
		// otherwise.
		Style style = screenManager.gSize != GSize.G480 ? StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one) : StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		// Waiting a frame before creating the panel, and another one after, lets the panel appear
		// before loading starts.
		yield return new WaitForEndOfFrame();
		WaitPanel.create(screenManager._panelMsgBox.gameObject, style);
		yield return null;
		// Background loading runs at low priority and is set back to Normal once the wait loop
		// ends.
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AsyncOperation ao = Application.LoadLevelAsync(levelName);
		// With activation held, Unity stops progress at 0.9 and isDone stays false, so the loop
		// polls every 0.5 seconds until 0.9 is reached.
		ao.allowSceneActivation = false;
		while(!ao.isDone && ao.progress<0.9f) {
			yield return new WaitForSeconds(0.5f);
		}
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		ao.allowSceneActivation = true;
		// The panel is destroyed only after isLoadingLevel turns false. The coroutine runs on
		// screenManager, so it continues past the scene change only if that object survives the
		// load.
		do {
			yield return null;
		} while(Application.isLoadingLevel);
		WaitPanel.destroy();
	}
	
	public void showLevel(string path)
	{
		if(path.Equals("Select")) {
			// In the PIN state the email verification screen is shown instead of character
			// selection.
			if(AccountManager.Instance.PinState == PacketEmailPinState.State.PIN) {
				ScreenEmailBindVerify.showBackOverrided();
			}else {
				ScreenStartSelect.Instance.showAsRoot(screenManager);
			}
		}else if(path.Equals("Location")) {
			// When Location is already loaded, its screen is shown directly; otherwise the scene
			// loads with ScreenLocation stored.
			if(Application.loadedLevelName.Equals(path)) {
				ScreenLocation.Instance.showAsRoot(ScreenManager.Instance);
				ScreenLocation.Instance.show(screenManager);
			}else {
				screenManager.screenLoad = ScreenLoad.ScreenLocation;
				NetworkManagerAsync.instance.setBlockProcessing(true);
				Application.LoadLevel(path);
			}
		}else if(path.Equals("Fight")) {
			// Blocks packet processing, hides any message box and starts the dark transition
			// before loading.
			networkManager.setBlockProcessing(true);
			screenManager.screenLoad = ScreenLoad.ScreenFight;
			ScreenMsgBox.hideCurrent();
			ScreenParent.screenDarkAction(ScreenManager.Instance, null, true);
			screenManager.StartCoroutine(loadLevelAsyncC(path));
			UserState.Instance.InFight = true;
		}else if(path.Equals("FightFinish")) {
			networkManager.setBlockProcessing(true);
			Debug.Log("ScreenContext. showlevel "+path+" 7");
			// When Location is already loaded, the result screen is shown and processing is
			// unblocked. Otherwise Location loads with ScreenFightResult, straight away during a
			// dark transition or after starting one.
			if(Application.loadedLevelName.Equals("Location")) {
				Debug.Log("ScreenContext. showlevel "+path+" 71");
				ScreenFightResult.Instance.show(ScreenManager.Instance);
				NetworkManagerAsync.instance.setBlockProcessing(false);
			}else {
				Debug.Log("ScreenContext. showlevel "+path+" 72");
				if(ScreenParent.darkInProgress()) {
					Debug.Log("ScreenContext. showlevel "+path+" 73");
					screenManager.screenLoad = ScreenLoad.ScreenFightResult;
					NetworkManagerAsync.instance.setBlockProcessing(true);
					Application.LoadLevel("Location");
				}else {
					ScreenParent.screenDarkAction(screenManager, () => {
						Debug.Log("ScreenContext. showlevel "+path+" 74");
						screenManager.screenLoad = ScreenLoad.ScreenFightResult;
						NetworkManagerAsync.instance.setBlockProcessing(true);
						Application.LoadLevel("Location");
					}, true);
				}
			}
		}else if(path.Equals("Shop")) {
			ScreenShop.Instance.show(screenManager);
		}else if(path.Equals("Init")) {
			// When Init is already loaded, a new ScreenInit is shown and no scene loads.
			if(Application.loadedLevelName.Equals(path)) {
				new ScreenInit().show(ScreenManager.Instance);
				return;
			}
			screenManager.screenLoad = ScreenLoad.ScreenInit;
			NetworkManagerAsync.instance.setBlockProcessing(true);
			Application.LoadLevel("Init");
				Debug.Log("ScreenContext. showlevel "+path+" 11");
		}else if(path.Equals("Simul")) {
			// Loads the Init scene with ScreenSimulEnter stored, and does not block network
			// processing.
			screenManager.screenLoad = ScreenLoad.ScreenSimulEnter;
			Application.LoadLevel("Init");
		}else {
			// Unknown paths are only logged.
			Debug.Log("unknown path: " + path);
		}
	}
}
public class QueueItem
{
	public AnimationData left;
	public AnimationData right;
	
	public QueueItem (AnimationData left, AnimationData right)
	{
		this.left = left;
		this.right = right;
	}
	
	public bool isEffect()
	{
		// Either side may be null; for example, left null and right of type EFFECTS gives true.
		return (left != null && left.type == AnimationDataType.EFFECTS) ||
			(right != null && right.type == AnimationDataType.EFFECTS);
	}
	
	public bool isFinish()
	{			
		return (left != null && left.type == AnimationDataType.FINISH) ||
			(right != null && right.type == AnimationDataType.FINISH);
	}
	
	public bool isState()
	{
		return (left != null && left.type == AnimationDataType.STATE) ||
			(right != null && right.type == AnimationDataType.STATE);
	}
}
