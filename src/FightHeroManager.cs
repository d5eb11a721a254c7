/*
 * Plays out a two-hero fight scene by draining a queue of paired left/right animation items in a
 * coroutine loop, which starts once FightSetup is ready and weapons are created. Public methods
 * such as showBlow, showDrink and sheduleFightFinish turn fight events into AnimationData and
 * append them to the queue. The update loop then handles each head item as an effect, a finish
 * label, a state change or a hero animation. Timing is shared through timeStop, when the current
 * exchange ends and network processing is unblocked, and timeEffect, after which effect items may
 * show. needWaitUpdate holds the loop while heroes are built or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class FightHeroManager : MonoBehaviour {
	private const string opponentLabelWait = "a3_logo-waiting";
	/// <summary>
	/// Read again on every right-hero creation, but heroLeftPositionStart copies it once per
	/// instance, so changing it later moves only the right hero's start.
	/// </summary>
	public static int DISTANCE_HALF = 1;
	private readonly Vector3 heroLeftPositionStart = new Vector3(-DISTANCE_HALF, 0, 0);
	/// <summary>
	/// Items are appended by showAnimations or pushed to the front by showAnimationsFirst; only
	/// update removes them, through getAndRemoveFirst.
	/// </summary>
	private LinkedList<QueueItem> queue = new LinkedList<QueueItem>();
	private GameObject heroLeft;
	private int heroLeftId;
	private GameObject heroRight;
	private int heroRightId;
	private Transformation heroLeftTransformation;
	private Transformation heroRightTransformation;
	/// <summary>
	/// Tick count at which the running exchange ends; 0 means no exchange is running, which is what
	/// lets update start the next animation item.
	/// </summary>
	private long timeStop = 0;
	/// <summary>
	/// Tick count after which effect and finish items at the head may be taken; it starts at 0, so
	/// they pass at once until animate sets it.
	/// </summary>
	private long timeEffect;
	private AnimationData animationDataSecond;
	private string stateLeft = AnimationNames.ACTION_IDLE;
	private string stateRight = AnimationNames.ACTION_IDLE;
	/// <summary>
	/// Deferred: update calls activeImmediately only once both this queue and the network query
	/// queue are empty, so activation follows all received events.
	/// </summary>
	public void activate() {
		needActivate = true;
	}
	private NetworkManagerAsync networkManager;
	private FightGuiManager fightGuiManager;
	/// <summary>
	/// Must run before the update loop starts, since update, showEffect and the hero coroutines
	/// dereference these managers without null checks.
	/// </summary>
	public void setPacketContext(PacketContext packetContext) {
		this.packetContext = packetContext;
		networkManager = packetContext.networkManager;
		fightGuiManager = packetContext.fightGuiManager;
		fightStateManager = packetContext.fightStateManager;
	}
	private void Awake() {
		needSlowly = false;
	}
	private FightStateManager fightStateManager;
	private PacketContext packetContext;
	private GameObject opponentWait;
	/// <summary>
	/// While false, right-hero appearance and disappearance include the appearance particle prefab.
	/// </summary>
	private bool needSlowly = false;
	private string opponentLabel;
	private bool needActivate;
	/// <summary>
	/// While true, update dequeues only due effect items and yields otherwise; it is cleared by the
	/// hero coroutines when they finish, or when timeStop expires.
	/// </summary>
	private bool needWaitUpdate;
	/// <summary>
	/// Set by the left-side HIDE item; the loop still runs until the queue is empty and then ends.
	/// </summary>
	bool stop;
	/// <summary>
	/// While true, showOpponentWait adds no sprite.
	/// </summary>
	private bool killedByEffect;
	public void setKilledByEffect(bool val) {
		killedByEffect = val;
	}
	/// <summary>
	/// Branch order matters: a due effect at the head runs even during needWaitUpdate; otherwise
	/// nothing is dequeued while waiting or when the queue is empty; a finish item also waits for
	/// timeEffect; any other head first applies a leading state item, then starts an animation only
	/// if timeStop is clear.
	/// </summary>
	private IEnumerator update() {
		while (!stop || queue.Count > 0) {
			DateTime now = System.DateTime.Now;
			// Example: animate with aniLength 2.4s sets timeStop to now plus 2.4s; the first pass
			// after that clears it, unblocks the network manager and releases the wait.
			if (timeStop > 0 && timeStop < now.Ticks) {
				stopAnimation();
				needWaitUpdate = false;
			}
			if (needActivate && queue.Count == 0 && networkManager.getQueryLength() == 0) {
				needActivate = false;
				fightStateManager.activeImmediately();
			}
			if (timeEffect < now.Ticks && queue.Count > 0 && queueFirstItemIsEffect()) {
				showEffect(getAndRemoveFirst());
				yield return null;
			} else if (needWaitUpdate || queue.Count == 0) {
				yield return null;
			} else if (timeEffect < now.Ticks && queueFirstItemIsFinish()) {
				setFinish(getAndRemoveFirst());
				yield return null;
			} else {
				// After a state item is applied, another item is taken in the same pass when
				// timeStop is 0, so the state and the following animation start together; if the
				// state item was the last one, the next dequeue returns null and is skipped.
				if (queueFirstItemIsState()) {
					setState(getAndRemoveFirst());
				}
				if (timeStop != 0) {
					yield return null;
				} else {
					QueueItem item = null;
					// getAndRemoveFirst returns null rather than throwing on an empty queue; any
					// exception restarts the pass without starting an animation.
					try {
						item = getAndRemoveFirst();
					} catch (Exception) {
						
						continue;
					}
					if (item != null) {
						// Waiting on this coroutine keeps the loop from dequeuing until the item's
						// own work, including right-hero creation or removal, has finished.
						yield return StartCoroutine(startAnimation(item));
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns null on an empty queue.
	/// </summary>
	private QueueItem getAndRemoveFirst() {
		if (queue.Count == 0) {
			return null;
		}
		QueueItem item = queue.First.Value;
		queue.RemoveFirst();
		return item;
	}
	private FightSetup fightSetup;
	private IEnumerator Start() {
		opponentLabel = opponentLabelWait;
		fightSetup = GetComponent<FightSetup>();
		while (!fightSetup.IsReady) {
			yield return null;
		}
		yield return StartCoroutine(AssetBundleManager.createWeapons());
		
		StartCoroutine(update());
	}
	private void stopAnimation() {
		timeStop = 0;
		networkManager.setBlockProcessing(false);
	}
	/// <summary>
	/// The left side wins when both sides are set; data[0] and data[1] of that side are passed to
	/// showEffects.
	/// </summary>
	private void showEffect(QueueItem item) {
		if (item == null) {
			return;
		}
		if (item.left != null) {
			fightGuiManager.showEffects(true, item.left.effects, item.left.data[0], item.left.data[1]);
		} else if (item.right != null) {
			fightGuiManager.showEffects(false, item.right.effects, item.right.data[0], item.right.data[1]);
		}
	}
	/// <summary>
	/// data[0] is converted to bool, so any nonzero value selects the victory label and 0 selects
	/// the defeat label.
	/// </summary>
	private void setFinish(QueueItem item) {
		if (item.left != null) {
			setOpponentLabel(Convert.ToBoolean(item.left.data[0]));
		} else if (item.right != null) {
			setOpponentLabel(Convert.ToBoolean(item.right.data[0]));
		}
	}
	/// <summary>
	/// Reached only after queue.Count &gt; 0 is checked, since First is null on an empty
	/// LinkedList.
	/// </summary>
	private bool queueFirstItemIsEffect() {
		QueueItem item = queue.First.Value;
		return item != null && item.isEffect();
	}
	private bool queueFirstItemIsFinish() {
		QueueItem item = queue.First.Value;
		return item != null && item.isFinish();
	}
	private bool queueFirstItemIsState() {
		QueueItem item = queue.First.Value;
		return item != null && item.isState();
	}
	/// <summary>
	/// The item has already been removed, so if another state item is still queued this one is
	/// dropped; of several queued states only the last is processed, and it is read from the left
	/// side.
	/// </summary>
	private void setState(QueueItem item) {
		if (queueIsHasState()) {
			return;
		}
		if (item != null) {
			item.left.state.process(packetContext);
		}
	}
	public bool queueIsHasState() {
		foreach (QueueItem item in queue) {
			if (item.isState()) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Removes the children named "effect" under the GUI parent one per frame, searching again
	/// after each removal until none is found.
	/// </summary>
	private IEnumerator clearEffects() {
		string nm = "effect";
		Transform tr = fightGuiManager._parent.transform;
		Transform ch = tr.Find(nm);
		while (ch != null) {
			NGUITools.Destroy(ch.gameObject);
			yield return null;
			ch = tr.Find(nm);
		}
	}
	/// <summary>
	/// Sequence: an optional appearance effect just in front of the hero (z minus 0.3), a
	/// half-second wait, clearing effects, waiting out a non-looping clip, showing the wait sprite,
	/// destroying the hero, stopping the particles, resetting right hits and name, and releasing
	/// needWaitUpdate.
	/// </summary>
	private IEnumerator destroyHeroRightC() {
		if (heroRight != null) {
			GameObject go = null;
			Transform tr=null;
			ParticleSystem ps1=null;
			ParticleSystem ps2 = null;
			if (!needSlowly) {
				Vector3 pos = heroRight.transform.position;
				pos.z -= 0.3f;
				yield return new WaitForEndOfFrame();
				go = UnityEngine.Object.Instantiate(fightSetup.AppearencePrefab, pos, Quaternion.identity) as GameObject;
				tr = go.transform;
				ps1 = tr.GetChild(0).particleSystem;
				ps2 = tr.GetChild(1).particleSystem;
				yield return new WaitForSeconds(0.5f);
			}
			yield return StartCoroutine(clearEffects());
			// A playing non-looping clip such as a defeat holds the removal until it ends; looping
			// idle clips do not block.
			while (heroRightTransformation.Main.animation.clip != null && heroRightTransformation.Main.animation.clip.wrapMode != WrapMode.Loop && heroRightTransformation.Main.animation.isPlaying) {
				yield return null;
			}
			showOpponentWait();
			heroRightTransformation = null;
			Destroy(heroRight);
			heroRight = null;
			if (go != null) {
				if (needSlowly) {
					while (ps1.isPlaying || ps2.isPlaying) {
						yield return null;
					}
				} else {
					if (ps1.isPlaying) {
						ps1.Stop();
					}
					if (ps2.isPlaying) {
						ps2.Stop();
					}
					
				}
				ps1 = ps2 = null;
				Destroy(go);
			}
		} 
		// Runs even when no right hero existed, so the right-side hits and name are always reset.
		packetContext.fightStateManager.setHits(false, 0, 0);
		packetContext.fightStateManager.setName(false, string.Empty,0);
		yield return null;
		needWaitUpdate = false;
	}
	/// <summary>
	/// Reads data[0] as the shield flag (0 gives plain idle), data[1] and data[2] as hits, data[3]
	/// with the name, and data[4] as the descriptor mapped to a prefab id.
	/// </summary>
	private IEnumerator createHeroRightC(AnimationData asRname, DateTime now) {
		if (asRname.data[0] == 0) {
			stateRight = AnimationNames.ACTION_IDLE;
		} else {
			stateRight = AnimationNames.ACTION_IDLE_SHIELD;
		}
		if (heroRight != null) {
			Destroy(heroRight);
			heroRight = null;
			yield return null;
			yield return null;
		}
		heroRightId = ScreenManager.Instance.getHeroPrefabId(asRname.data[4]);
		Vector3 posStart = new Vector3(DISTANCE_HALF, 0, 0);
		Vector3 posFinish = posStart;
		Vector3 posEffect = posStart;
		posEffect.y = 1;
		posEffect.z -= 1;
		int c = 0;
		// Waits up to 499 frames for the wait sprite to exist so it can be hidden, then goes on
		// regardless.
		while (opponentWait == null && ++c < 500) {
			yield return null;
		}
		hideOpponentWait();
		GameObject go = null;
		Transform tr = null;
		ParticleSystem ps1 = null;
		ParticleSystem ps2 = null;
		if (!needSlowly) {
			
			yield return new WaitForEndOfFrame();
			if (fightSetup.AppearencePrefab != null) {
				go = UnityEngine.Object.Instantiate(fightSetup.AppearencePrefab, posEffect, Quaternion.identity) as GameObject;
				tr = go.transform;
				ps1 = tr.GetChild(0).particleSystem;
				ps2 = tr.GetChild(1).particleSystem;
				// The hero appears only once both particle systems report playing.
				while (!ps1.isPlaying || !ps2.isPlaying) {
					yield return null;
				}
			}
		}
		yield return new WaitForSeconds(0.3f);
		GameObject prefab = null;
		// The enumerator is driven by hand, and each yielded value is forwarded so Unity honours
		// its waits; the prefab arrives through the callback.
		IEnumerator e = ScreenManager.Instance.getEnemyPrefab(heroRightId, delegate(GameObject value) {
			prefab = value;
		});
		while (e.MoveNext()) {
			yield return e.Current;
		}
		yield return null;
		yield return new WaitForEndOfFrame();
		// Placed away from posStart and moved there only after setup, hits and name are applied,
		// so it shows at its spot already configured.
		heroRight = UnityEngine.Object.Instantiate(prefab, new Vector3(10, 10, -100), Quaternion.identity) as GameObject;
		tr = heroRight.transform;
		// Turned 270 degrees about Y, opposite to the left hero's 90, so the two face each other.
		tr.rotation = Quaternion.AngleAxis(270, Vector3.up); 
		heroRight.name = "heroRight";
		heroRightTransformation = heroRight.GetComponent<Transformation> ();
		heroRightTransformation.Main.animation.Stop();
		
		AnimationsImpl aim = heroRightTransformation.GetComponent<AnimationsImpl>();
		if (aim != null) {
			aim.LastIdleAniName = stateRight;
		}
		yield return new WaitForSeconds(0.1f);
		yield return null;
		// Only prefab ids below 4 go through setupHero with armour; other ids keep the prefab as
		// instantiated.
		if (heroRightId <4) {
			yield return StartCoroutine(ScreenParent.setupHero(heroRight, asRname.armour, null, stateRight, posFinish, true));
		}
		packetContext.fightStateManager.setHits(false, asRname.data[1], asRname.data[2]);
		packetContext.fightStateManager.setName(false, asRname.animation, asRname.data[3]);
		yield return null;
		yield return new WaitForEndOfFrame();
		tr.position = posStart;
		if (stateRight == AnimationNames.ACTION_IDLE) {
			heroRightTransformation.Main.animation.Play("" + Transformation.Actions.idle);
		} else {
			heroRightTransformation.Main.animation.Play("" + Transformation.Actions.idle_shield);
		}
		
		yield return null;
		if (go != null) {
			if (needSlowly) {
				while (true) {
					yield return null;
					if (ps1 != null) {
						if (ps1.isPlaying) {
							continue;
						}
					}
					if (ps2 != null) {
						if (ps2.isPlaying) {
							continue;
						}
					}
					break;
				}
			} else {
				yield return new WaitForSeconds(0.2f);
			}
			// The particles are stopped and cleared before the effect object is destroyed.
			if (ps1 != null) {
				if (ps1.isPlaying) {
					ps1.Stop();
				}
				ps1.Clear();
			}
			if (ps2 != null) {
				if (ps2.isPlaying) {
					ps2.Stop();
				}
				ps2.Clear();
			}
			ps1 = ps2 = null;
			Destroy(go);
		}
		
		// The unload enumerator is stepped once per frame until it completes.
		e = ScreenManager.unloadUnusedAssets();
		while (e.MoveNext()) {
			yield return null;
		}
		needWaitUpdate = false;
	}
	/// <summary>
	/// One-sided items act on that hero alone: right HIDE, SHOW or ANIMATION; a left HIDE darkens
	/// the screen, switches to the finish level and sets stop. Two-sided items go to animate,
	/// followed by a 0.3s pause.
	/// </summary>
	private IEnumerator startAnimation(QueueItem item) {
		AnimationData asLname = item.left;
		AnimationData asRname = item.right;
		if (asLname == null) {
			if (asRname.type == AnimationDataType.HIDE) {
				needWaitUpdate = true;
				yield return StartCoroutine(destroyHeroRightC());
			} else if (asRname.type == AnimationDataType.SHOW) {
				needWaitUpdate = true;
				DateTime now = System.DateTime.Now;
				yield return StartCoroutine(createHeroRightC(asRname, now));
				// now is taken before creation, so the 3s span counts from its start: if creation
				// took 1.2s, the loop holds 1.8s more; if it took over 3s, the next pass releases
				// at once.
				timeStop = now.AddSeconds(3).Ticks;
				setKilledByEffect(false);
			} else if (asRname.type == AnimationDataType.ANIMATION) {
				if (heroRightTransformation != null) {
					heroRightTransformation.playAni(asRname.animation);
				}
			}
			yield break;
		}
		if (asRname == null) {
			if (asLname.type == AnimationDataType.HIDE) {
				ScreenParent.screenDarkAction(packetContext.screenManager, delegate {
					packetContext.unsetFightComponents();
					packetContext.showLevel("FightFinish");
				}, true);
				stop = true;
			} else if (asLname.type == AnimationDataType.SHOW) {
				setKilledByEffect(false);
			} else if (asLname.type == AnimationDataType.ANIMATION) {
				if (heroLeftTransformation != null) {
					heroLeftTransformation.playAni(asLname.animation);
				}
			}
			yield break;
		}
		animate(asLname, asRname);
		yield return new WaitForSeconds(0.3f);
	}
	
	/// <summary>
	/// The hero whose action has the larger sync delay starts at once and the other starts after
	/// that delay; equal delays put the right hero first. Example: left 0.4, right 0.2 means the
	/// left starts now, the right after 0.4s, and effects are allowed 0.4s from now.
	/// </summary>
	private void animate(AnimationData leftAniData, AnimationData rightAniData) {
		float delayLeft = getAnimationDelay(heroLeftId, leftAniData.animation);
		float delayRight = getAnimationDelay(heroRightId, rightAniData.animation);
		
		bool isFirstLeft = delayLeft > delayRight;
		
		Transformation firstAnimatedHero;
		Transformation secondAnimatedHero;
		
		float delayFirst;
		
		string firstAnimation;
		string firstAnimationIdle;
		string secondAnimation;
		string secondAnimationIdle;
		
		AnimationData dataFirst;
		AnimationData dataSecond;
		
		
		if (isFirstLeft) {
			firstAnimatedHero = heroLeftTransformation;
			secondAnimatedHero = heroRightTransformation;
			delayFirst = delayLeft;
			firstAnimation = leftAniData.animation;
			secondAnimation = rightAniData.animation;
			firstAnimationIdle = leftAniData.animationIdle;
			secondAnimationIdle = rightAniData.animationIdle;
			dataFirst = leftAniData;
			dataSecond = rightAniData;
		} else {
			firstAnimatedHero = heroRightTransformation;
			secondAnimatedHero = heroLeftTransformation;
			delayFirst = delayRight;
			firstAnimation = rightAniData.animation;
			secondAnimation = leftAniData.animation;
			firstAnimationIdle = rightAniData.animationIdle;
			secondAnimationIdle = leftAniData.animationIdle;
			dataFirst = rightAniData;
			dataSecond = leftAniData;
		}
		// The first hero's hits update at once; the second's update halfway through the exchange.
		packetContext.fightStateManager.setHits(isFirstLeft, dataFirst.data[1], dataFirst.data[2]);
		float firstAniLength = (firstAnimatedHero != null) ? startAnimation(firstAnimatedHero, firstAnimation, 0, firstAnimationIdle) : 0;
		float secondAniLength = (secondAnimatedHero != null) ? startAnimation(secondAnimatedHero, secondAnimation, delayFirst, secondAnimationIdle) : 0;
		// When the second hero ends in defeat, its time gains the defeat clip plus 0.5s, and
		// network processing and the loop stay held until timeStop expires.
		if (secondAnimationIdle == AnimationNames.ACTION_DEFEAT) {
			secondAniLength += (secondAnimatedHero != null) ? secondAnimatedHero.getAnimationLength(0, "" + Transformation.Actions.defeat) + 0.5f : 0;
			networkManager.setBlockProcessing(true);
			needWaitUpdate = true;
		}
		
			// Example: first 1.2s, second 0.9 + 1.5 + 0.5 = 2.9s gives timeStop at now plus 2.9s
			// and the second hero's hits at 1.45s.
			float aniLength = Mathf.Max(firstAniLength, secondAniLength);
			// When the left hero, hit second, has no health left, the waiting label is cleared so it
			// does not appear for him once the opponent is gone.
			if (!isFirstLeft && dataSecond.data[1] < 1) {
				opponentLabel = null;
			}
			StartCoroutine(packetContext.fightStateManager.setHitsCoroutine(aniLength / 2, !isFirstLeft, dataSecond.data[1], dataSecond.data[2]));
			DateTime now = System.DateTime.Now;
			timeStop = now.AddSeconds(aniLength).Ticks;
			timeEffect = now.AddSeconds(delayFirst).Ticks;
	}
	/// <summary>
	/// Sets the idle to return to, starts the delayed clip and returns AniLength; on any exception
	/// it logs and returns 0, so the other hero's length sets the timing.
	/// </summary>
	private float startAnimation(Transformation tm, string aniName, float delay, string idleName) {
		float length;
		try {
			AnimationsImpl aimp = tm.GetComponent<AnimationsImpl>();
			aimp.LastIdleAniName = idleName;
			StartCoroutine(tm.playAni(aniName, delay));
			length = tm.AniLength;
		} catch (Exception e) {
			Debug.LogException(e);
			length = 0;
		}
		return length;
	}
	/// <summary>
	/// Names with no matching action get zero delay.
	/// </summary>
	private float getAnimationDelay(int heroId, string animationName) {
		Transformation.Actions? action =
			Transformation.getActionByName(animationName);
		return action == null ? 0 : FrameSync.I.getDelay(heroId, action.Value);
	}
	/// <summary>
	/// Queues a left-only HIDE, so the fight ends only after every item queued before it has
	/// played.
	/// </summary>
	public void sheduleFightFinish() {
		showAnimations(new AnimationData(AnimationDataType.HIDE),null);
	}
	private string getStayAnimation(bool left) {
		if (left) {
			return stateLeft;
		}
		return stateRight;
	}
	/// <summary>
	/// The old left hero is destroyed when show is false or one already exists, and a new one is
	/// built in both cases. The loop is held until setupHero finishes, and the idle state comes
	/// from isAlive first, then shield.
	/// </summary>
	public IEnumerator showHeroLeft0(int hero_descr, bool show, bool shield, bool isAlive, int[] armour) {
		needWaitUpdate = true;
		if (!show || heroLeft != null) {
			Destroy(heroLeft);
			heroLeft = null;
		}
		if (!needSlowly && heroRight==null) {
			showOpponentWait();
		}
		// Creation waits until a FightAudio object exists in the scene.
		while (GameObject.Find("FightAudio") == null) {
			yield return null;
		}
		heroLeftId = UserState.Instance.CharacterId;
		yield return null;
		yield return new WaitForEndOfFrame();
		GameObject prefab = null;
		IEnumerator e = ScreenManager.Instance.getHeroPrefab(UserState.Instance.CharacterId, delegate(GameObject value) {
			prefab = value;
		});
		while (e.MoveNext()) {
			yield return e.Current;
		}
		yield return null;
		yield return new WaitForEndOfFrame();
		// Instantiated a thousand times farther out than the start point; setupHero receives
		// heroLeftPositionStart as the final position.
		this.heroLeft = UnityEngine.Object.Instantiate(prefab, heroLeftPositionStart*1000,
				Quaternion.identity) as GameObject;
		heroLeft.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		heroLeft.name = "heroLeft";
		heroLeftTransformation = heroLeft.GetComponent<Transformation> ();
		while (!heroLeftTransformation.Main.animation.isPlaying) {
			yield return null;
		}
		heroLeftTransformation.Main.animation.Stop();
		yield return null;
		if (!isAlive) {
			stateLeft = AnimationNames.ACTION_DEFEAT;
			ScreenFight.Instance.setShowLeaveButton();
		} else if (shield) {
			stateLeft = AnimationNames.ACTION_IDLE_SHIELD;
		} else {
			stateLeft = AnimationNames.ACTION_IDLE;
		}
		AnimationsImpl aimpl = heroLeftTransformation.GetComponent<AnimationsImpl>();
		if (aimpl != null) {
			aimpl.LastIdleAniName = stateLeft;
		}
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(ScreenParent.setupHero(heroLeft, armour, null, stateLeft, heroLeftPositionStart, true));
		needWaitUpdate = false;
	}
	
	/// <summary>
	/// With directionLeft the right hero strikes and the left reacts; otherwise the reverse. The
	/// attacker gets hits and hitsMax, the target aimHits and aimHitsMax, and effect items follow
	/// on the left when directionLeft, on the right otherwise.
	/// </summary>
	public void showBlow(bool directionLeft, int blowId, int blowHistoryId, bool shield, int aimAction, bool aimShield, bool stunning, int hits, int hitsMax, int aimHits, int aimHitsMax) {
		string animationLeft, animationRight;
		bool blockEffect = false;
		bool dodgeEffect = false;
		bool superEffect = false;

		if (directionLeft) {
			animationRight = getAnimationBlow(blowId, shield);
			animationLeft = getAnimationDefeat(aimAction, aimShield);
			blockEffect = animationLeft == AnimationNames.ACTION_BLOCK;
			dodgeEffect = animationLeft == AnimationNames.ACTION_DODGE;
			superEffect = animationRight == AnimationNames.ACTION_SUPER_1 || animationRight == AnimationNames.ACTION_SUPER_2 || animationRight == AnimationNames.ACTION_SUPER_3 || animationRight == AnimationNames.ACTION_SUPER_4 || animationRight == AnimationNames.ACTION_SUPER_5;
		} else {
			animationLeft = getAnimationBlow(blowId, shield);
			animationRight = getAnimationDefeat(aimAction, aimShield);
			blockEffect = animationRight == AnimationNames.ACTION_BLOCK;
			dodgeEffect = animationRight == AnimationNames.ACTION_DODGE;
			superEffect = animationLeft == AnimationNames.ACTION_SUPER_1 || animationLeft == AnimationNames.ACTION_SUPER_2 || animationLeft == AnimationNames.ACTION_SUPER_3 || animationLeft == AnimationNames.ACTION_SUPER_4 || animationLeft == AnimationNames.ACTION_SUPER_5;
		}
		string nextIdleStateRight;
		string nextIdleStateLeft;
		if (directionLeft) {
			nextIdleStateRight = getNextIdleState(blowId, false, shield, false);
			// The target returns to defeat when aimHits is below 1, otherwise to stunned or idle.
			nextIdleStateLeft = getNextIdleState(aimAction, stunning, aimShield, aimHits < 1);
		} else {
			nextIdleStateLeft = getNextIdleState(blowId, false, shield, false);
			nextIdleStateRight = getNextIdleState(aimAction, stunning, aimShield, aimHits < 1);
		}
		showAnimations(
			new AnimationData(AnimationDataType.ANIMATION, animationLeft, nextIdleStateLeft, 
				!directionLeft ? hits : aimHits, !directionLeft ? hitsMax : aimHitsMax
			),
			new AnimationData(AnimationDataType.ANIMATION, animationRight, nextIdleStateRight, 
				!directionLeft ? aimHits : hits, !directionLeft ? aimHitsMax : hitsMax
			)
		);
		if (superEffect) {
			if (directionLeft) {
				showAnimations(new AnimationData(1, -100, -100), null);
			} else {
				showAnimations(null, new AnimationData(1, -100, -100));
			}
		}
		if (dodgeEffect) {
			if (directionLeft) {
				showAnimations(new AnimationData(2, -100, -100), null);
			} else {
				showAnimations(null, new AnimationData(2, -100, -100));
			}
		}
		if (blockEffect) {
			if (directionLeft) {
				showAnimations(new AnimationData(3, -100, -100), null);
			} else {
				showAnimations(null, new AnimationData(3, -100, -100));
			}
		}
		// Only left-hero attacks with blowHistoryId above -1 report serverHit.
		if (!directionLeft && blowHistoryId > -1) {
			ScreenFight.Instance.serverHit(blowId);
		}
	}
	/// <summary>
	/// blowId 4 picks SUPER_1 or SUPER_2 at random, 3 and 2 map to ATTACK_3 and ATTACK_2, and any
	/// other id gives ATTACK_1.
	/// </summary>
	private string getAnimationBlow(int blowId, bool shield) {
		if (blowId == 4) {
			return new System.Random().Next(2) != 0 ? AnimationNames.ACTION_SUPER_2 : AnimationNames.ACTION_SUPER_1;
		} else if (blowId == 3) {
			return AnimationNames.ACTION_ATTACK_3;
		} else if (blowId == 2) {
			return AnimationNames.ACTION_ATTACK_2;
		} else {
			return AnimationNames.ACTION_ATTACK_1;
		}
	}
	/// <summary>
	/// Action 6 gives dodge, 5 block and 8 defeat; anything else gives a reaction, the shield
	/// version when shield is set.
	/// </summary>
	private string getAnimationDefeat(int action, bool shield) {
		if (action == 6) {
			return AnimationNames.ACTION_DODGE;
		} else if (action == 5) {
			return AnimationNames.ACTION_BLOCK;
		} else if (action == 8) {
			return AnimationNames.ACTION_DEFEAT;
		} else {
			if (shield) {
				return AnimationNames.ACTION_REACTION_SHIELD;
			} else {
				return AnimationNames.ACTION_REACTION;
			}
		}
	}
	
	public void showAnimations(AnimationData animationLeft, AnimationData animationRight) {
		queue.AddLast(new QueueItem(animationLeft, animationRight));
	}
	/// <summary>
	/// The item becomes the next to play, ahead of everything already queued.
	/// </summary>
	public void showAnimationsFirst(AnimationData animationLeft, AnimationData animationRight) {
		queue.AddFirst(new QueueItem(animationLeft, animationRight));
	}
	/// <summary>
	/// Plays at once, bypassing the queue; the shield state reaches the GUI only for the left hero.
	/// </summary>
	public void setStayAnimation(bool left, bool shield) {
		string animation = AnimationNames.ACTION_IDLE;
		if (shield) {
			animation = AnimationNames.ACTION_IDLE_SHIELD;
		}
		if (left) {
			heroLeftTransformation.playAni(animation);
			fightGuiManager.setShieldState(shield);
		} else if (heroRightTransformation != null) {
			heroRightTransformation.playAni(animation);
		}
	}
	/// <summary>
	/// Both drink and cast return to the hero's current stay animation, and hits of -1 are passed.
	/// </summary>
	public void showDrink(bool leftHero, bool scroll) {
		string aniName = !scroll ? AnimationNames.ACTION_DRINK : AnimationNames.ACTION_CAST_SPELL;
		
		if (leftHero) {
			showAnimations(new AnimationData(AnimationDataType.ANIMATION, aniName, getStayAnimation(true), -1, -1), null);
		} else {
			showAnimations(null, new AnimationData(AnimationDataType.ANIMATION, aniName, getStayAnimation(false), -1, -1));
		}
	}
	#region Resume application stuffs
	/// <summary>
	/// On pause the right hero is destroyed immediately and the right name and hits are cleared; on
	/// resume the network manager is notified.
	/// </summary>
	public void OnApplicationPause(bool state) {
		if (state) {	//pause
			if (heroRight != null) {
				DestroyImmediate(heroRight);
				heroRight = null;
				showOpponentWait();
			}
			fightStateManager.setName(false, null, 0);
			fightStateManager.setHits(false, 0, 0);
		} else {	//resume
			NetworkManagerAsync.instance.sendFightAppResume();
		}
	}
	#endregion
	/// <summary>
	/// Killed takes precedence over stunning, and stunning over shield.
	/// </summary>
	public string getNextIdleState(int action, bool stunning, bool shield, bool killed) {
		if (killed) {
			return AnimationNames.ACTION_DEFEAT;
		}
		if (stunning) {
			if (shield) {
				return AnimationNames.ACTION_STUNNING_SHIELD;
			} else {
				return AnimationNames.ACTION_STUNNING;
			}
		} else {
			if (shield) {
				return AnimationNames.ACTION_IDLE_SHIELD;
			} else {
				return AnimationNames.ACTION_IDLE;
			}
		}
	}
	/// <summary>
	/// Attack 2 and super variants become ATTACK_3 in even seconds and ATTACK_1 in odd ones; drink,
	/// shield, block and cast variants become plain idle.
	/// </summary>
	private string fixBotAimation(string animation) {
		if (animation == AnimationNames.ACTION_ATTACK_2 || animation == AnimationNames.ACTION_SUPER_1 || animation == AnimationNames.ACTION_SUPER_2 || animation == AnimationNames.ACTION_SUPER_3 || animation == AnimationNames.ACTION_SUPER_4 || animation == AnimationNames.ACTION_SUPER_5) {
			return System.DateTime.Now.Second % 2 != 1 ? AnimationNames.ACTION_ATTACK_3 : AnimationNames.ACTION_ATTACK_1;
		} else if (animation == AnimationNames.ACTION_DRINK || animation == AnimationNames.ACTION_IDLE_SHIELD || animation == AnimationNames.ACTION_DODGE_SHIELD || animation == AnimationNames.ACTION_REACTION_SHIELD || animation == AnimationNames.ACTION_BLOCK || animation == AnimationNames.ACTION_CAST_SPELL) {
			return AnimationNames.ACTION_IDLE;
		} else {
			return animation;
		}
	}
	/// <summary>
	/// The old sprite is always removed first, so at most one exists; it is placed half the screen
	/// height below the panel centre.
	/// </summary>
	private void showOpponentWait() {
		hideOpponentWait();
		if (opponentLabel != null && ScreenFight.Instance != null && ScreenFight.Instance.fightControl != null && ScreenFight.Instance.fightControl.panel != (null) && !killedByEffect) {
			UISprite wait = ScreenUtils.addSprite(ScreenFight.Instance.fightControl.panel.gameObject, "opponentWait", opponentLabel, UIWidget.Pivot.Center);
			opponentWait = wait.gameObject;
			opponentWait.transform.localPosition = new Vector3(0, -ScreenUtils.screenHeight / 2, 0);
		}
	}
	public void hideOpponentWait() {
		if (opponentWait != null) {
			NGUITools.Destroy(opponentWait);
			opponentWait = null;
		}
	}
	public void setOpponentLabel(bool winner) {
		// RaceCode 1 selects one victory sprite and any other code the other.
		string victoryLabel = UserState.Instance.RaceCode == 1 ? "a3_logo-victory-1" : "a3_logo-victory-2";
		opponentLabel = winner ? victoryLabel : "a3_logo-defeat";
		ScreenFight.Instance.hideLeaveButton();
		showOpponentWait();
	}
	/// <summary>
	/// Drops the reference without destroying the sprite, so hideOpponentWait no longer removes it.
	/// </summary>
	public void disableOpponentLabel() {
		Debug.Log("FightHeroManager.disableOpponentLabel");
		opponentWait = null;
	}
}
