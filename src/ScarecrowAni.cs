using UnityEngine;

/// <summary>
/// Adds nothing; all behaviour comes from BotAnimations.
/// </summary>
public class ScarecrowAni : BotAnimations { }
