/*
 * Points trm's per-action function names at a few shared actions, so many bot requests resolve to
 * idle, stun, attack_top, dodge, reaction or defeat.
 */
using UnityEngine;

public class BotAnimations : AnimationsImpl
{
	public BotAnimations()
	{}

	protected void Awake()
	{
		// Base setup runs first, then every name below is written onto trm.
		base.Awake();
		trm.OnIdleFunctionName = Transformation.Actions.idle.ToString();
		// Shield and shop idle variants copy the idle name, so all three resolve to the same
		// action.
		trm.OnIdleShieldFunctionName = trm.OnIdleFunctionName;
		trm.OnIdleShopFunctionName = trm.OnIdleFunctionName;
		trm.OnStunFunctionName = Transformation.Actions.stun.ToString();
		trm.OnStunShieldFunctionName = trm.OnStunFunctionName;
		trm.OnAttackTopFunctionName = Transformation.Actions.attack_top.ToString();
		// Center and all super attacks reuse the attack_top name.
		trm.OnAttackCenterFunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper1FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper2FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper3FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper4FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper5FunctionName = trm.OnAttackTopFunctionName;
		trm.OnDodgeFunctionName = Transformation.Actions.dodge.ToString();
		trm.OnDodgeShieldFunctionName = trm.OnDodgeFunctionName;
		trm.OnBlockFunctionName = trm.OnIdleFunctionName;
		trm.OnReactionFunctionName = Transformation.Actions.reaction.ToString();
		trm.OnReactionShieldFunctionName = trm.OnReactionFunctionName;
		trm.OnCastSpellFunctionName = trm.OnIdleFunctionName;
		trm.OnDrinkFunctionName = trm.OnIdleFunctionName;
		trm.OnDefeatFunctionName = Transformation.Actions.defeat.ToString();
	}
}
