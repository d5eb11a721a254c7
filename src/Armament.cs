/*
 * Attaches weapon and shield objects to the "Arm" and "Shield" mount transforms inside a
 * combatant's hierarchy. Start is a coroutine that waits until Transformation.Main exists, finds
 * both mounts under it and then sets isReady, so callers should check isReady before arming. Each
 * arm or shield call first removes whatever is on that mount, then creates the item through
 * Weapon.create. It parents the item at local zero position with identity rotation and a uniform
 * scale. The static finders search any hierarchy by name.
 */
using UnityEngine;
using System.Collections;

public class Armament : MonoBehaviour {
	
	public const string BASE_FOR_WEAPON_NAME = "Arm", BASE_FOR_SHIELD_NAME = "Shield";
	public GameObject weaponArm, shieldArm;
	private bool ready;
	/// <summary>
	/// Uniform local scale for the attached object; armScale 1.5 gives (1.5,1.5,1.5).
	/// </summary>
	public float armScale = 1, shieldScale = 1;
	
	public void arm(int weaponId)
	{
		Weapon.Weapons weapon = Weapon.codeToWeapon(weaponId);
		arm(weapon);
	}
	
	public void arm(Weapon.Weapons weapon)
	{
		disarm();
		GameObject weaponGameObject = Weapon.create(weapon);
		// When Weapon.create returns null the mount stays empty, because disarm has already run.
		if(weaponGameObject != null) {
			arm(weaponGameObject);
		}
	}
	
	public void shield(int shieldId)
	{
		Weapon.Weapons weapon = Weapon.codeToWeapon(shieldId);
		shield(weapon);
	}
	
	public void shield(Weapon.Weapons shieldp)
	{
		dishield();
		GameObject weaponGameObject = Weapon.create(shieldp);
		if(weaponGameObject != null) {
			shield(weaponGameObject);
		}
	}
	
	private void shield(GameObject weaponGameObject)
	{
		Transform tr = weaponGameObject.transform;
		tr.parent = shieldArm.transform;
		tr.localPosition = Vector3.zero;
		tr.localScale = new Vector3(shieldScale, shieldScale, shieldScale);
		tr.localRotation = Quaternion.identity;
	}
	
	private void arm(GameObject weaponGameObject)
	{
		Transform tr = weaponGameObject.transform;
		tr.parent = weaponArm.transform;
		tr.localPosition = Vector3.zero;
		tr.localScale = new Vector3(armScale, armScale, armScale);
		tr.localRotation = Quaternion.identity;
	}
	
	public void disarm()
	{
		dis(weaponArm.transform);
	}
	
	public void dishield()
	{
		dis(shieldArm.transform);
	}
	
	private void dis(Transform trnsfrm)
	{
		if(trnsfrm.childCount > 0) {
			// Destroy is deferred to the end of the frame, so each child is taken off first and
			// getArm no longer finds it.
			for (int i = trnsfrm.childCount-1; i > -1; i--) {
				// Indices are walked from last to first because detaching a child shifts the
				// indices after it; counting down keeps GetChild(i) valid.
				Transform child = trnsfrm.GetChild(i);
				child.parent = null;
				Destroy(child.gameObject);
			}
		}
	}
	
	public void setCombatant(GameObject combatant)
	{
		// Both mounts are cleared first because findArms fills only null slots and would otherwise
		// keep the previous combatant's mounts.
		weaponArm = null;
		shieldArm = null;
		findArms(combatant.transform);
	}
	
	public GameObject getArm()
	{
		// Returns the first object attached to the weapon mount, or null when there is no mount or
		// it is empty.
		if(weaponArm != null && weaponArm.transform.childCount > 0)
			return weaponArm.transform.GetChild(0).gameObject;
		return null;
	}
	
	private void findArms(Transform trnsfrm)
	{
		// Depth-first walk in child order where the first name match wins for each mount. The
		// checks before and after each match stop the walk at every level once both are found.
		foreach (Transform child in trnsfrm) {
			if(weaponArm != null && shieldArm != null) break;
			if(weaponArm == null && BASE_FOR_WEAPON_NAME.Equals(child.name)) {
				weaponArm = child.gameObject;
			}else if(shieldArm == null && BASE_FOR_SHIELD_NAME.Equals(child.name)) {
				shieldArm = child.gameObject;
			}
			if(weaponArm != null && shieldArm != null) break;
			if(child.childCount > 0) {
				findArms(child);
			}
		}
	}
	
	public static GameObject findArm(Transform trnsfrm)
	{
		return findRecursively(trnsfrm, BASE_FOR_WEAPON_NAME);
	}
	
	public static GameObject findShield(Transform trnsfrm)
	{
		return findRecursively(trnsfrm, BASE_FOR_SHIELD_NAME);
	}
	
	public bool isReady {
		get {
			return ready;
		}
	}
	
	/// <summary>
	/// Depth-first search that returns the first object named findName. A subtree with no match
	/// yields null, so the loop goes on with the next sibling.
	/// </summary>
	private static GameObject findRecursively(Transform trnsfrm, string findName)
	{
		GameObject value = null;
		foreach (Transform child in trnsfrm) {
			if(value != null) break;
			if(findName.Equals(child.name)) {
				value = child.gameObject;
				break;
			}
			if(child.childCount > 0) {
				value = findRecursively(child, findName);
			}
		}
		return value;
	}
	
	IEnumerator Start()
	{
		Transformation trm = GetComponent<Transformation>();
		if(trm != null) {
			// Polls once per frame until Transformation has created Main.
			while (trm.Main == null) {
				yield return null;
			}
			setCombatant(trm.Main);
		}
		// Ready is set even when there is no Transformation, and the mounts then keep their
		// inspector values.
		ready = true;
	}
	
	void Awake()
	{
		ready = false;
	}
}
