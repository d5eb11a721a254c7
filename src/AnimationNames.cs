/// <summary>
/// Names of the fighters' actions, as Transformation.getActionByName reads them.
/// </summary>
public static class AnimationNames {
	/// <summary>
	/// Idle, stun, dodge and reaction each have a second name with a _shield suffix, and the plain
	/// name and its shield form are separate constants.
	/// </summary>
	public const string ACTION_IDLE = "idle";
	public const string ACTION_IDLE_SHIELD = "idle_shield";
	public const string ACTION_STUNNING = "stun";
	public const string ACTION_STUNNING_SHIELD = "stun_shield";
	/// <summary>
	/// The three plain attacks are numbered 1 to 3 for top, center and bottom, while the five super
	/// attacks keep their number in the name.
	/// </summary>
	public const string ACTION_ATTACK_1 = "attack_top";
	public const string ACTION_ATTACK_2 = "attack_center";
	public const string ACTION_ATTACK_3 = "attack_bottom";
	public const string ACTION_SUPER_1 = "attack_super_1";
	public const string ACTION_SUPER_2 = "attack_super_2";
	public const string ACTION_SUPER_3 = "attack_super_3";
	public const string ACTION_SUPER_4 = "attack_super_4";
	public const string ACTION_SUPER_5 = "attack_super_5";
	public const string ACTION_DODGE = "dodge";
	public const string ACTION_DODGE_SHIELD = "dodge_shield";
	public const string ACTION_BLOCK = "block";
	public const string ACTION_REACTION = "reaction";
	public const string ACTION_REACTION_SHIELD = "reaction_shield";
	public const string ACTION_CAST_SPELL = "cast_spell";
	public const string ACTION_DRINK = "drink";
	public const string ACTION_DEFEAT = "defeat";
}
