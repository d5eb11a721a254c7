/*
 * Static helpers dress a character rig by toggling its direct children whose lowercased names
 * contain a style plus a body part, such as epicchest, or by fading them to half alpha. Weapon
 * codes are a base plus a number. The first Weapon component to wake becomes the static instance
 * whose prefab list create searches, after turning a code such as 305 into the prefab name
 * Sword_305.
 */
using UnityEngine;
using System;

public class Weapon : MonoBehaviour {

	/// <summary>
	/// Bases one hundred apart keep each weapon kind's codes in its own range, e.g. Axe_05 is 105
	/// and Mace_10 is 210.
	/// </summary>
	public const int AXE_START = 100;
	public const int MACE_START = 200;
	public const int SWORD_START = 300;
	public const int SHIELD_START = 400;

    public enum Weapons
    {
		None = 0,
		Axe_05 = AXE_START + 5,
		Axe_10 = AXE_START + 10,
		Axe_15 = AXE_START + 15,
		Axe_20 = AXE_START + 20,
		Axe_25 = AXE_START + 25,

		Axe_30 = AXE_START + 30,
		Axe_35 = AXE_START + 35,
		Axe_40 = AXE_START + 40,
		Axe_45 = AXE_START + 45,
		Axe_50 = AXE_START + 50,

		Mace_10 = MACE_START + 10,
		Mace_20 = MACE_START + 20,

		Mace_30 = MACE_START + 30,
		Mace_40 = MACE_START + 40,
		Mace_50 = MACE_START + 50,

		Sword_05 = SWORD_START + 5,
		Sword_10 = SWORD_START + 10,
		Sword_15 = SWORD_START + 15,
		Sword_20 = SWORD_START + 20,
		Sword_25 = SWORD_START + 25,

		Sword_30 = SWORD_START + 30,
		Sword_35 = SWORD_START + 35,
		Sword_40 = SWORD_START + 40,
		Sword_45 = SWORD_START + 45,
		Sword_50 = SWORD_START + 50,

		Shield_10 = SHIELD_START + 10,
		Shield_20 = SHIELD_START + 20,
		Shield_30 = SHIELD_START + 30,
		Shield_40 = SHIELD_START + 40,
		Shield_50 = SHIELD_START + 50,
    }

	/// <summary>
	/// The declared order fixes the codes getArmorStyle maps, 0 for None through 5 for Damage.
	/// </summary>
	public enum ArmorStyle
	{
		None = 0,
		Normal,
		Defence,
		Dodge,
		Epic,
		Damage
	}

	/// <summary>
	/// The order matches each slot's index in the arrays given to armor and transparent.
	/// </summary>
	public enum BodyParts
	{
		Head = 0, 
		Arms, 
		Chest, 
		Legs
	}

	/// <summary>
	/// Matched by exact name, such as Axe_105, in findPrefab.
	/// </summary>
	public GameObject[] weaponPrefabs;

	/// <summary>
	/// Searches only direct children, with a case-sensitive name match.
	/// </summary>
	public static Transform findSuperPoint (Transform trnsfrm)
	{
		foreach (Transform t in trnsfrm)
        {
			if("SuperPoint".Equals(t.name))
				return t;
        }
        return null;
	}

	/// <summary>
	/// Child names are lowered before matching, so the search strings passed here must be
	/// lowercase.
	/// </summary>
	public static void hair (Transform trnsfrm, bool isEnable)
	{
		setEnable(trnsfrm, "_hair", isEnable);
	}

	/// <summary>
	/// Substring matching means this also toggles a child named manbody1_2, which armor handles on
	/// its own for the chest.
	/// </summary>
	public static void body (Transform trnsfrm, bool isEnable)
	{
		setEnable(trnsfrm, "body", isEnable);
	}

	public static void transparentBody (Transform trnsfrm, bool isTransparent)
	{
		transparent(trnsfrm, "body", isTransparent);
	}

	/// <summary>
	/// Fades the renderer of the arm object's first child; nothing happens if the arm is not found
	/// or has no children.
	/// </summary>
	public static void transparentArm (Transform trnsfrm, bool isTransparent)
	{
		GameObject arm = Armament.findArm(trnsfrm);
		if(arm != null) {
			Transform t = arm.transform;
			if(t.childCount > 0) {
				Transform t2 = t.GetChild(0);
				transparent((t2.renderer), isTransparent);
			}
		}
	}

	public static void transparentShield (Transform trnsfrm, bool isTransparent) 
	{
		GameObject arm = Armament.findShield(trnsfrm);
		if(arm != null) {
			Transform t = arm.transform;
			if(t.childCount > 0) {
				Transform t2 = t.GetChild(0);
				transparent((t2.renderer), isTransparent);
			}
		}
	}

	#region armors
	/// <summary>
	/// Slots 0 to 3 are head, arms, chest and legs; slots past 3 are read but change nothing, and
	/// an unknown code counts as None, which undresses that part.
	/// </summary>
	public static void armor (Transform trnsfrm, int[] items)
	{
		ArmorStyle armorStyle = ArmorStyle.None;
		for (int i = 0; i < items.Length; i++)
        {
            armorStyle = getArmorStyle(items[i]);

			bool dress = armorStyle != ArmorStyle.None;
            switch (i)
            {
                case 0: //head and hair
				{
					// Hair shows only while no headpiece is worn.
					hair(trnsfrm, !dress);
					armor(trnsfrm, armorStyle, BodyParts.Head, dress);
					break;
				}
				case 1: // arms
				{
					armor(trnsfrm, armorStyle, BodyParts.Arms, dress);
					break;
				}
				case 2: // chest
				{
					// The bare chest mesh is hidden while chest armor is worn.
					setEnable(trnsfrm, "manbody1_2", !dress);
					armor(trnsfrm, armorStyle, BodyParts.Chest, dress);
					break;
				}
				case 3: // legs
				{
					armor(trnsfrm, armorStyle, BodyParts.Legs, dress);
					break;
				}
            }
        }
	}

	/// <summary>
	/// Codes outside 0 to 5 fall through and give None.
	/// </summary>
	private static ArmorStyle getArmorStyle (int code)
	{
		ArmorStyle armorStyle = ArmorStyle.None;
        switch (code)
        {
            case 0:
			{
				armorStyle = ArmorStyle.None;
				break;
			}
            case 1:
			{
				armorStyle = ArmorStyle.Normal;
				break;
			}
            case 2:
			{
				armorStyle = ArmorStyle.Defence;
				break;
			}
			case 3:
			{
				armorStyle = ArmorStyle.Dodge;
				break;
			}
			case 4:
			{
				armorStyle = ArmorStyle.Epic;
				break;
			}
            case 5:
			{
				armorStyle = ArmorStyle.Damage;
				break;
			}
        }
		return armorStyle;
	}

	/// <summary>
	/// Applies one style to every body part without first hiding the other styles.
	/// </summary>
	public static void armor (Transform trnsfrm, ArmorStyle armorStyle, bool dress)
	{
		foreach(BodyParts bp in Enum.GetValues(typeof(BodyParts))) {
			setEnable(trnsfrm, armorStyle, bp, dress);
		}
	}

	public static void armor (Transform trnsfrm, ArmorStyle armorStyle, BodyParts bodyParts, bool dress) {
		// The part's pieces of every other style are hidden, so only the style given can show.
		foreach(ArmorStyle other in Enum.GetValues(typeof(ArmorStyle))) {
			if(other != armorStyle) setEnable(trnsfrm, other, bodyParts, false);
		}
		// Runs after the loop so the chosen style ends in the dress state, e.g. epiclegs shown
		// while normallegs and the rest stay hidden.
		setEnable(trnsfrm, armorStyle, bodyParts, dress);
	}
	#endregion

	#region transparent
	/// <summary>
	/// The slot order matches BodyParts; entries past index 3 are ignored.
	/// </summary>
	public static void transparent (Transform trnsfrm, bool[] items)
	{
		for (int i = 0; i < items.Length; i++)
        {
            switch (i)
            {
                case 0: 
				{
					transparent(trnsfrm, BodyParts.Head, items[i]);
					break;
				}
				case 1: 
				{
					transparent(trnsfrm, BodyParts.Arms, items[i]);
					break;
				}
				case 2: 
				{
					transparent(trnsfrm, BodyParts.Chest, items[i]);
					break;
				}
				case 3: 
				{
					transparent(trnsfrm, BodyParts.Legs, items[i]);
					break;
				}
            }
        }
	}

	/// <summary>
	/// The lowered part name, such as chest, is used as a substring, so any child whose name
	/// contains it is faded.
	/// </summary>
	public static void transparent (Transform trnsfrm, BodyParts bodyPart, bool isTransparent) {
		transparent(trnsfrm, bodyPart.ToString().ToLower(), isTransparent);
	}

	public static void transparent (Transform trnsfrm, string nm, bool isTransparent)
	{
		foreach (Transform t in trnsfrm)
        {
			// Inactive children keep their current alpha.
			if(t.gameObject.activeSelf == false) {
				continue;
			}
			
			if(t.name.ToLower().Contains(nm)) {
				transparent(t.renderer, isTransparent);
			}
		}
	}

	private static void transparent (Renderer rndrr, bool isTransparent)
	{
		// Alpha is 0.5 for transparent and 1 for opaque; reading renderer.material gives this
		// renderer its own material instance, so objects sharing the material are not changed.
		float alpha = isTransparent == false ? 1f : 0.5f;
		Color color = rndrr.material.color;
		color.a = alpha;
		rndrr.material.color = color;
	}

	#endregion
	
	/// <summary>
	/// Hides every style's piece for every body part, skipping None, and leaves hair and the bare
	/// body meshes as they are.
	/// </summary>
	public static void strip (Transform trnsfrm)
	{
		ArmorStyle[] armorStyles = (ArmorStyle[])Enum.GetValues(typeof(ArmorStyle));
		BodyParts[] bodyParts = (BodyParts[])Enum.GetValues(typeof(BodyParts));
		string concatName = null;
		foreach(ArmorStyle armorStyle in armorStyles) {
			if(armorStyle == ArmorStyle.None) {
				continue;
			}

			foreach(BodyParts bp in bodyParts) {
				concatName = getConcatName(armorStyle, bp);
				setEnable(trnsfrm, concatName, false);
			}
		}
	}

	#region A.Utility methods
	private static void setEnable (Transform trnsfrm, ArmorStyle armorStyle, BodyParts bodyParts, bool isEnable)
	{
		string fullName = getConcatName(armorStyle, bodyParts);
		setEnable(trnsfrm, fullName, isEnable);	
	}

	/// <summary>
	/// Armor pieces are found by this lowercased joining, e.g. Defence and Arms give defencearms.
	/// </summary>
	private static string getConcatName (ArmorStyle armorStyle, BodyParts bodyParts)
	{
		return armorStyle.ToString().ToLower() + bodyParts.ToString().ToLower();
	}

	/// <summary>
	/// Every direct child whose lowered name contains fullName is set, and only those not already
	/// in the wanted state are changed; the result tells whether any child matched.
	/// </summary>
	private static bool setEnable (Transform trnsfrm, string fullName, bool isEnable)
	{
		bool contains = false;
		foreach (Transform t in trnsfrm)
        {
			string nm = t.name.ToLower();
			if(nm.Contains(fullName)) {
				if(t.gameObject.activeSelf != isEnable) {
					t.gameObject.SetActive(isEnable);
				}
				if(contains == false) {
					contains = true;
				}
			}
		}
		return contains;
	}
	#endregion


	#region old gun stuff
	/// <summary>
	/// A case-sensitive prefix check on the object's name.
	/// </summary>
	public static bool isSword (GameObject gun) {
		return gun.name.StartsWith("Sword");
	}
	#endregion


	/// <summary>
	/// Set by the first Weapon to wake; create returns null until then.
	/// </summary>
	private static Weapon I;
	#region create weapon
	/// <summary>
	/// A linear scan over the enum: 305 gives Sword_05, while an unlisted code such as 306 gives
	/// None.
	/// </summary>
	public static Weapons codeToWeapon (int code)
	{
		foreach (Weapons weap in Enum.GetValues(typeof(Weapons)))
        {
			if(code == (int)weap)
				return weap;
        }
        return Weapons.None;
	}

	public static GameObject create (int code)
	{
		Weapons weapon = codeToWeapon(code);
		return weapon == Weapons.None ? null : create(weapon);
	}

	/// <summary>
	/// Returns null when no instance is registered or no prefab has the derived name.
	/// </summary>
	public static GameObject create (Weapon.Weapons weapon)
	{
		if(I != null) {
			GameObject prefab = I.findPrefab(weapon);
			if(prefab != null) {
				return I.createWeapon(prefab);
			}
		}
		return null;
	}

	/// <summary>
	/// The copy is created without a parent.
	/// </summary>
	private GameObject createWeapon (GameObject prefab)
	{
		return Instantiate(prefab) as GameObject;
	}

	private GameObject findPrefab (Weapon.Weapons weapon)
	{
		if(weapon == Weapons.None)
			return null;
			
		
		char splitter = '_';
		string fullWeaponName = weapon.ToString();
		// Keeps the text before the underscore and appends the full code, so Axe_10 becomes
		// Axe_110 and Shield_50 becomes Shield_450.
		string prefabName = fullWeaponName.Substring(0, fullWeaponName.IndexOf(splitter)) + splitter + ((int)weapon); 
		return findPrefab(prefabName);
	}

	/// <summary>
	/// The first prefab whose name equals the text exactly is returned; a null list gives null.
	/// </summary>
	private GameObject findPrefab (string prefabName)
	{
		if (weaponPrefabs != null) {
            foreach (GameObject go in weaponPrefabs) {
                if (prefabName.Equals(go.name)) {
                    return go;
                }
            }
        }
		return null;
	}
	#endregion

#region Awake
	/// <summary>
	/// Later instances destroy only this component, not their GameObject.
	/// </summary>
	void Awake ()
	{
		if(I == null) {
			I = this;
		} else {
			Destroy(this);
		} 
	}
	#endregion

}
