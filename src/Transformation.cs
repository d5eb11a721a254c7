/*
 * Drives a character built from prefab variants. Awake spawns transformations[0] as the lasting
 * main model, and any other index is spawned into one temporary slot that is swapped when a
 * different index is asked for. Actions become method names that are sent with SendMessage to this
 * GameObject's components, either at once or after a delay through the coroutine overloads.
 * Animation helpers cross-fade clips on the main or temporary model, and matching coroutines wait
 * until the clip stops. A stun effect can be spawned once, and every spawned child is parented,
 * layered and scaled to match this object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Transformation : MonoBehaviour
{
	/// <summary>
	/// getAnimation treats this index as the main model and never spawns a temporary copy for it.
	/// </summary>
	private const int mainNum = 0;//0 - for default
	/// <summary>
	/// Member names are all lowercase so getActionByName can match them after lowering its input;
	/// they also serve as the default method names below and, for idle, as the clip name Start
	/// cross-fades to.
	/// </summary>
	public enum Actions {idle, idle_shield, idle_shop, stun, stun_shield,
						attack_top, attack_center, attack_bottom,
						attack_super_1, attack_super_2, attack_super_3, attack_super_4, attack_super_5,
						dodge, dodge_shield,
						block, reaction, reaction_shield,
						cast_spell, drink, defeat}
	/// <summary>
	/// Handed the main model once Start has cached its Animation; it must be assigned through
	/// OnAfterCreateMain before Start runs or it is never called.
	/// </summary>
	public delegate void AfterCreateMain (GameObject mainGO);
	private AfterCreateMain afterCreateMain = null;
	public int id = 0;
	private GameObject main = null;
	private Animation mainAnimation = null;
	/// <summary>
	/// Index of the prefab now held in tmp, compared in getAnimation to decide whether tmp can be
	/// reused.
	/// </summary>
	private int lastNum = 0;
	/// <summary>
	/// The single temporary model slot for indices other than mainNum; at most one exists at a
	/// time.
	/// </summary>
	private GameObject tmp = null;
	private GameObject stun = null;
	/// <summary>
	/// Local offset from this object's root for the stun effect, applied after parenting.
	/// </summary>
	public Vector3 stunPosition = new Vector3(0f, 1.9f, 0f);
	public GameObject stunPrefab = null;
	
	/// <summary>
	/// Element 0 must exist because Awake spawns it as the main model.
	/// </summary>
	public GameObject[] transformations;

	#region function names
	//Idle
	public string OnIdleFunctionName = Actions.idle.ToString();
	/// <summary>
	/// These method names default to the enum names and can be edited in the Inspector; an empty
	/// one makes doFunction skip that action.
	/// </summary>
	public string OnIdleShieldFunctionName = Actions.idle_shield.ToString();
	public string OnIdleShopFunctionName = Actions.idle_shop.ToString();

	public string OnStunFunctionName = Actions.stun.ToString();
	public string OnStunShieldFunctionName = Actions.stun_shield.ToString();

	//Attack
	public string OnAttackTopFunctionName = Actions.attack_top.ToString();
	public string OnAttackCenterFunctionName = Actions.attack_center.ToString();
	public string OnAttackBottomFunctionName = Actions.attack_bottom.ToString();

	public string OnAttackSuper1FunctionName = Actions.attack_super_1.ToString();
	public string OnAttackSuper2FunctionName = Actions.attack_super_2.ToString();
	public string OnAttackSuper3FunctionName = Actions.attack_super_3.ToString();
	public string OnAttackSuper4FunctionName = Actions.attack_super_4.ToString();
	public string OnAttackSuper5FunctionName = Actions.attack_super_5.ToString();

	//Dodge
	public string OnDodgeFunctionName  = Actions.dodge.ToString();
	public string OnDodgeShieldFunctionName = Actions.dodge_shield.ToString();

	//Block
	public string OnBlockFunctionName = Actions.block.ToString();

	//Reaction
	public string OnReactionFunctionName = Actions.reaction.ToString();
	public string OnReactionShieldFunctionName = Actions.reaction_shield.ToString();

	//Spell
	public string OnCastSpellFunctionName = Actions.cast_spell.ToString();

	public string OnDrinkFunctionName = Actions.drink.ToString();
	public string OnDefeatFunctionName = Actions.defeat.ToString();
	#endregion

	/// <summary>
	/// Must be run with StartCoroutine; with a delay of zero or less the action is sent on the
	/// coroutine's first step without waiting a frame.
	/// </summary>
	public IEnumerator playAni (Transformation.Actions act, float delay, object param = null)
	{
		if(delay > 0f) {
			yield return new WaitForSeconds(delay);
		}

		doFunction(act, param);
	}

	/// <summary>
	/// Parses the name only after the delay, so an unknown name logs its error late and sends
	/// nothing.
	/// </summary>
	public IEnumerator playAni(string aniName, float delay, object param = null)
	{
		if(delay > 0f) {
			yield return new WaitForSeconds(delay);
		}

		Actions? ac = getActionByName(aniName);
		if(ac != null) {
			doFunction(ac.Value, param);
		} else {
			Debug.LogError("Can't find action for " + aniName);
		}
	}

	/// <summary>
	/// Immediate variant that needs no coroutine.
	/// </summary>
	public void playAni (string aniName, object param = null)
	{
		Actions? act = getActionByName(aniName);
		if(act != null) {
			doFunction(act.Value, param);
		} else {
			Debug.LogError("Can't find action for " + aniName);
		}
	}

	public void playAni (Actions act, object param = null)
	{
		doFunction(act, param);
	}

	/// <summary>
	/// Compares the lowered name with each Actions member, so "Attack_Top" yields attack_top;
	/// returns null when nothing matches.
	/// </summary>
	public static Actions? getActionByName(string aname)
    {
		string aniName = aname.ToLower();
        foreach (Actions action in Enum.GetValues(typeof(Actions)))
        {
			if(aniName.Equals(action.ToString()))
				return action;
        }
        return null;
    }

	/// <summary>
	/// Resolves the action to its configured method name and sends it, skipping actions whose name
	/// is null or empty.
	/// </summary>
	private void doFunction (Actions acs, object param = null)
	{
		string funcName = getFunctionName(acs);
		if(String.IsNullOrEmpty(funcName) == false)
			doFunction(funcName, param);
	}

	/// <summary>
	/// The default branch is reached only for an int cast to Actions that is not a declared member,
	/// and then null is returned.
	/// </summary>
	private string getFunctionName (Actions act)
	{
		string functionName = null;
		switch(act) {
			case Actions.idle:
				functionName = OnIdleFunctionName;
				break;
			case Actions.idle_shield:
				functionName = OnIdleShieldFunctionName;
				break;
			case Actions.idle_shop:
				functionName = OnIdleShopFunctionName;
				break;
			case Actions.stun:
				functionName = OnStunFunctionName;
				break;
			case Actions.stun_shield:
				functionName = OnStunShieldFunctionName;
				break;
			case Actions.attack_top:
				functionName = OnAttackTopFunctionName;
				break;
			case Actions.attack_center:
				functionName = OnAttackCenterFunctionName;
				break;
			case Actions.attack_bottom:
				functionName = OnAttackBottomFunctionName;
				break;
			case Actions.attack_super_1:
				functionName = OnAttackSuper1FunctionName;
				break;
			case Actions.attack_super_2:
				functionName = OnAttackSuper2FunctionName;
				break;
			case Actions.attack_super_3:
				functionName = OnAttackSuper3FunctionName;
				break;
			case Actions.attack_super_4:
				functionName = OnAttackSuper4FunctionName;
				break;
			case Actions.attack_super_5:
				functionName = OnAttackSuper5FunctionName;
				break;
			case Actions.dodge:
				functionName = OnDodgeFunctionName;
				break;
			case Actions.dodge_shield:
				functionName = OnDodgeShieldFunctionName;
				break;
			case Actions.block:
				functionName = OnBlockFunctionName;
				break;
			case Actions.reaction:
				functionName = OnReactionFunctionName;
				break;
			case Actions.reaction_shield:
				functionName = OnReactionShieldFunctionName;
				break;
			case Actions.cast_spell:
				functionName = OnCastSpellFunctionName;
				break;
			case Actions.drink:
				functionName = OnDrinkFunctionName;
				break;
			case Actions.defeat:
				functionName = OnDefeatFunctionName;
				break;
			default:
				Debug.LogError("Unknown function for action " + act);
				break;
		}

		return functionName;
	}

	/// <summary>
	/// SendMessage calls the named method on every MonoBehaviour of this GameObject with param as
	/// its argument; DontRequireReceiver keeps a missing handler from raising an error.
	/// </summary>
	private void doFunction (string functionName, object param)
	{
		gameObject.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
	}

	// Use this for initialization
	void Start ()
	{
        // Awake has already spawned main, so its Animation can be cached here; the callback then
        // sees the model before the 0.1 second idle cross-fade starts.
        mainAnimation = main.animation;
        if (afterCreateMain != null) {
            afterCreateMain(main);
		}
        main.animation.CrossFade(Actions.idle.ToString(), 0.1f);
	}

	/// <summary>
	/// Throws if num is outside the transformations array.
	/// </summary>
	private GameObject instantiate(int num, Vector3? localPosition) {
		return instantiate(transformations[num], localPosition);
	}

	private GameObject instantiate (GameObject prefab, Vector3? localPosition)
	{
		GameObject go = instantiate(prefab);
		Transform t = go.transform;
		// A null position puts the child at its parent's origin.
		t.localPosition = localPosition == null ? Vector3.zero : localPosition.Value;

		// The parent is this transform here, so the child takes on its rotation and faces the same
		// way as the character.
		if(t.parent != null) {
			t.rotation = t.parent.rotation;
		}
		return go;
	}

	/// <summary>
	/// Unity reports eulerAngles.y in the range 0 to 360, so a yaw of 90 counts as left and 270
	/// does not.
	/// </summary>
	public bool isOnTheLeft {
		get { 
			float rotY = transform.rotation.eulerAngles.y;
			return rotY >= 0f && rotY <= 180f;
		}
	}

	public AfterCreateMain OnAfterCreateMain {
		get { return afterCreateMain; }
		set { afterCreateMain = value; }
	}

	/// <summary>
	/// Creates the stun effect once; further calls do nothing until delAll destroys it.
	/// </summary>
	public void showStun () 
	{
		if(stun == null) {
			instantiateStun();
		}
	}

	private void instantiateStun ()
	{
		stun = instantiate(stunPrefab);
		stun.name = "Stun";
		stun.transform.localPosition = stunPosition;
	}

	/// <summary>
	/// Spawns a child under this transform on the same layer as this object.
	/// </summary>
	private GameObject instantiate(GameObject prefab) {
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = this.transform; 
		NGUITools.SetLayer(go, this.gameObject.layer);
		// Setting a parent keeps world scale, which would give the child a local scale of 0.5
		// under a parent of scale 2, so the prefab's own local scale is put back.
		go.transform.localScale = prefab.transform.localScale;
		return go;
	}

	public GameObject Main {
		get { return main; }
	}

	/// <summary>
	/// Yields at least one frame, then keeps waiting while the clip plays; a null Animation ends it
	/// after that first frame.
	/// </summary>
	public IEnumerator playAnimationWaiting (int num, string aniName, Vector3? localPosition = null, QueueMode mode = QueueMode.CompleteOthers)
	{
		Animation ani = playAnimation(num, aniName, localPosition, mode);

		do {
			yield return null;
		} while(ani != null && ani.isPlaying);
	}

	/// <summary>
	/// Queues the clip with a 0.3 second fade; with CompleteOthers it begins only after the clips
	/// already playing finish.
	/// </summary>
	public Animation playAnimation (int num, string aniName, Vector3? localPosition = null, QueueMode mode = QueueMode.CompleteOthers)
	{
		float FADE_LENGTH = 0.3f;
		Animation ani = getAnimation(num, localPosition);
		if(ani != null) {
			ani.CrossFadeQueued(aniName, FADE_LENGTH, mode);
		}

		return ani;
	}

	public IEnumerator playAnimationWaiting1 (int num, string aniName, Vector3? localPosition = null)
	{
		Animation ani = playAnimation1(num, aniName, localPosition);

		do {
			yield return null;
		} while(ani != null && ani.isPlaying);
	}

	/// <summary>
	/// Unlike playAnimation, CrossFade starts the clip now instead of queuing it.
	/// </summary>
	public Animation playAnimation1 (int num, string aniName, Vector3? localPosition = null)
	{
		float FADE_LENGTH = 0.3f;
		Animation ani = getAnimation(num, localPosition);
		if(ani != null) {
			ani.CrossFade(aniName, FADE_LENGTH);
		}

		return ani;
	}

	/// <summary>
	/// May return null when the chosen model has no Animation on itself or on its first child.
	/// </summary>
	public Animation getAnimation (int num, Vector3? localPosition = null)
	{
		Animation ani;
		// Cached here as well in case this runs before Start.
		if(num == mainNum) {
			if (mainAnimation == null)
            {
                mainAnimation = main.animation;
            }
            ani = mainAnimation;
		} else {
			// For indices 2, 2 and then 3, the first call spawns transformations[2], the second
			// reuses it even if localPosition differs, and the third destroys it and spawns
			// transformations[3].
			if(tmp == null) {
				instantiateTmp(num, localPosition);
			} else if(num != lastNum) {
				destroyTmp();
				instantiateTmp(num, localPosition);
			}
			ani = tmp.animation;
			// A model without an Animation on its root falls back to its first child's.
			if(ani == null) {//skin
				Transform t = tmp.transform;
				if(t.childCount > 0) {
					ani = t.GetChild(0).animation;
				}
			}
		}

		return ani;
	}

	private void instantiateTmp (int num, Vector3? localPosition)
	{
		tmp = instantiate(num, localPosition);
		lastNum = num;
	}

	/// <summary>
	/// Does nothing when no temporary model exists.
	/// </summary>
	public void destroyTmp ()
	{
		if(tmp != null) {
			Destroy(tmp);
			tmp = null;
		}
	}

	/// <summary>
	/// Collects the name of every AnimationState in the component, in its enumeration order.
	/// </summary>
	public static List<string> getAnimationList (Animation anim)
	{
		List<string> list = new List<string>();
		foreach(AnimationState ast in anim) {
			list.Add(ast.name);
		}
		return list;
	}

	/// <summary>
	/// Returns 0 when there is no main animation, when tmp is absent or has no Animation of its
	/// own, or when the Animation has no clip of that name.
	/// </summary>
	public float getAnimationLength(int num, string aniName)
    {
		Animation ani = null;
		if(num == mainNum) {
			// Whatever model tmp holds is used, whichever nonzero num is passed; mainAnimation
			// stays null until Start or getAnimation caches it.
			ani = mainAnimation;
		} else if(tmp != null) {
			ani = tmp.animation;
		}

		if(ani != null && ani[aniName] != null) {
			return ani[aniName].length;
		}
		return 0f;
	}

	public float AniLength {get; set;}

	/// <summary>
	/// Only the stun effect is removed; the main and temporary models stay.
	/// </summary>
	public void delAll ()
	{
		if(stun != null) {
			Destroy(stun);
			stun = null;
		}

	}

	/// <summary>
	/// Stops playback on both models without destroying the temporary one, which destroyTmp does.
	/// </summary>
	public void stopAnimation ()
	{
		delAll();

		if(tmp != null && tmp.animation != null && tmp.animation.isPlaying) {
			tmp.animation.Stop();
		}

		if(main != null && main.animation != null && main.animation.isPlaying) {
			main.animation.Stop();
		}
	}

	/// <summary>
	/// Counts both stun states as idle alongside idle and idle_shield, but not idle_shop.
	/// </summary>
	private bool isIdle (Actions act)
	{
		return act == Actions.idle
			|| act == Actions.idle_shield
			|| act == Actions.stun
			|| act == Actions.stun_shield;
	}

	/// <summary>
	/// GameObject.Find only finds active objects, so an inactive CameraAnim gives null.
	/// </summary>
	public static Animation findCameraAnimation ()
	{
		GameObject go = GameObject.Find("CameraAnim");
		return go == null ? null : go.animation;
	}

	void OnDestroy ()
	{
		stopAnimation();
	}

	#region Awake
	void Awake ()
	{
		// Runs before Start, so the main model exists at the local origin by the time Start and
		// Main read it.
		main = instantiate(mainNum, Vector3.zero);
	}
	#endregion

}
