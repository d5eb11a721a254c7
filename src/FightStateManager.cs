/*
 * Turns fight input into server actions and keeps the client-side fight state that the GUI shows.
 * setPacketContext must run first, because it supplies the hero, network and GUI managers that the
 * other methods use. While isActive, each OnGUI call feeds the mouse into processMouseBlow.
 * processMouseBlow records a swipe and, on release, picks blow 1, 2 or 3 and sends it through
 * actionBlow. Incoming packets update the cached pot, shield and hit values, and the GUI manager
 * shows each change.
 */
using System.Collections;
using UnityEngine;

public class FightStateManager : MonoBehaviour
{
	private FightHeroManager fightHeroManager;
	private NetworkManagerAsync networkManager;
	private FightGuiManager fightGuiManager;

	private System.Collections.Generic.List<PacketFightPotData> pots;

	public bool isActive = false;
	public bool isCanUsePot = false;

	private bool shieldState = false;
	private bool shieldStateAnimation = false;
	private int shieldCount = 0;
	private int hitsLeft = 0;
	private int hitsRight = 0;

	private Vector3 blowPoint0 = Vector3.zero;
	private Vector3 blowPoint1 = Vector3.zero;

	/// <summary>
	/// Largest angle in degrees, up or down, that still counts as a flat swipe (blow 2).
	/// </summary>
	private readonly int blowAngle = 7;

	public void setPacketContext(PacketContext packetContext){
		this.fightHeroManager = packetContext.fightHeroManager;
		this.networkManager = packetContext.networkManager;
		this.fightGuiManager = packetContext.fightGuiManager;
		Debug.Log("FightStateManager.setPacketContext "+packetContext.fightGuiManager);
	}

	void OnGUI(){
		if(!isActive)
			return;
		processMouseBlow(Input.GetMouseButton(0), Input.mousePosition);
	}

	private void processMouseBlow(bool enabled, Vector3 pos)
	{
		// Releasing the button or hiding the fight screen both end the swipe; Vector3.zero marks
		// an unset point.
		if(!enabled || !ScreenFight.Instance.isVisible()){
			pos = Vector3.zero;
		}
		if(pos == Vector3.zero){
			if(blowPoint0 != Vector3.zero && blowPoint1 != Vector3.zero){
				int len = calcLenght();
				// Short swipes are ignored: with a screen height of 900 a swipe must be at least
				// 300 pixels long.
				if(len < ScreenUtils.screenHeight / 3){
					clearBlowPoints();
					return;
				}
				int angle = calcAngle();
				int absAngle = Mathf.Abs(angle);
				// Example: a swipe from (100,100) to (500,200) has length 412 and angle 14, which
				// is above 7, so it is blow 1. Within ±7 it is blow 2, and below -7 it is blow 3.
				if(absAngle <= blowAngle){
					actionBlow(2);
				}else if(angle > 0){
					actionBlow(1);
				}else{
					actionBlow(3);
				}
			}
			clearBlowPoints();
		}else if(blowPoint0 == Vector3.zero){
			blowPoint0 = pos;
		}else
			blowPoint1 = pos;
	}

	/// <summary>
	/// Returns 0 for right-to-left swipes, so they fall under the length threshold and are dropped.
	/// </summary>
	private int calcLenght(){
		if(blowPoint0.x > blowPoint1.x)
			return 0;

		float dx = blowPoint1.x - blowPoint0.x;
		float dy = blowPoint1.y - blowPoint0.y;
		return (int)Mathf.Sqrt((dx * dx) + (dy * dy));
	}

	private int calcAngle(){
		float dx = blowPoint1.x - blowPoint0.x;
		float dy = blowPoint1.y - blowPoint0.y;
		// Converts radians to whole degrees, since 57.29578 is 180/π, truncating toward zero.
		return (int)(Mathf.Atan2(dy, dx) * 57.29578f);
	}

	private void clearBlowPoints(){
		blowPoint0 = Vector3.zero;
		blowPoint1 = Vector3.zero;
	}

	public void usePot(PacketFightPotData potData){
		if(!isCanUsePot || !isActive)
			return;
		ScreenFight.Instance.fightControl.setBeltOff();
		Debug.Log("pot: " + potData.thingId);
		// Allows one pot per permission; the flag stays off until setCanUsePot turns it back on.
		isCanUsePot = false;
		networkManager.sendActionPot (potData.thingId);
	}

	public void actionBlow(int blowId){
		// Deactivates first, which stops further swipes and hides the fight effect message before
		// the local hit is shown and the blow is sent.
		disactivate();
		ScreenFight.Instance.clientHit(blowId);
		networkManager.sendAction(blowId);
	}

	public void setPots(System.Collections.Generic.List<PacketFightPotData> pots){
		this.pots = pots;
		fightGuiManager.fillPots(pots);
	}

	/// <summary>
	/// Sets the matching pot's count and drops the entry at zero. An unknown thingId changes
	/// nothing, but the GUI is still refilled.
	/// </summary>
	public void updatePot(long thingId, int val){
		PacketFightPotData forRemove = null;
		foreach (PacketFightPotData c in this.pots) {
			if(c.thingId == thingId){
				c.count = val;
				if(val == 0){
					forRemove = c;
				}
				break;
			}
		}
		if(forRemove != null){
			this.pots.Remove(forRemove);
		}
		NetworkManagerAsync.instance.getPacketContext().fightGuiManager.fillPots(pots);
		fightGuiManager.fillPots(pots);
	}

	public void setCanUsePot(bool val){
		isCanUsePot = val;
	}

	public void activeImmediately(){
		isActive = true;
		if(ScreenFight.Instance != null && ScreenFight.Instance.fightControl != null){
			ScreenFight.Instance.fightControl.activate();
		}
	}

	public void setActive(bool val){
		// With true, activation is handed to the hero manager and isActive is not set here.
		if(val){
			fightHeroManager.activate();
		}else{
			disactivate();
		}
	}

	private void disactivate(){
		isActive = false;
		if(ScreenFight.Instance.fightControl != null){
			ScreenFight.Instance.fightControl.disactivate();
		}
		ScreenMsgBox.Instance.hide(ScreenMsgBox.FIGHT_EFFECT);
	}

	public void setShieldState(bool val){
		shieldState = val;
		// The stay animation plays only when the state differs from the last one animated, so a
		// repeated state does nothing.
		if(shieldState != shieldStateAnimation){
			fightHeroManager.setStayAnimation(true, val);
			shieldStateAnimation = shieldState;
		}
	}

	public void setShieldCount(int count){
		fightGuiManager.setShieldCounter(count);
		shieldCount = count;
	}

	public IEnumerator setHitsCoroutine(float delay, bool left, int hits, int hitsMax){
		if(delay > 0f)
			yield return new WaitForSeconds(delay);
		setHits(left, hits, hitsMax);
	}

	public void setHits(bool left, int hits, int hitsMax){
		if(left){
			hitsLeft = hits;
		}else{
			hitsRight = hits;
		}
		fightGuiManager.setHits(left, hits, hitsMax);
	}

	public void setName(bool left, string name, int level){
		fightGuiManager.setName(left, name, level);
	}

	public void changeShield(){
		Debug.Log("changeShield.shieldCount="+shieldCount+", shieldState="+shieldState);
		// Asks for the opposite shield state only while shields remain; the local state is not
		// changed here.
		if(shieldCount > 0){
			networkManager.sendActionShield(!shieldState);
		}
	}

	public int getHitsLeft(){
		return hitsLeft;
	}

	public int getHitsRight(){
		return hitsRight;
	}
}
