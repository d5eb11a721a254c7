/*
 * Subclass of BotAnimations that adds no members of its own.
 */
using UnityEngine;

public class MechanicMan : BotAnimations { }
