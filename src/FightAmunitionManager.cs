using UnityEngine;

/// <summary>
/// Component of the fight scene's "Scene" object, handed to the PacketContext with the other fight
/// managers.
/// </summary>
public class FightAmunitionManager : MonoBehaviour {
}
