/*
 * doJob converts winner to 1 or 0 and passes a FINISH AnimationData in the right argument of
 * showAnimations.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class PacketFightFinish : Packet
{
	public bool winner;

	public override void doJob (PacketContext context){
		Debug.Log("PacketFightFinish winneer : "+winner);
		context.fightHeroManager.showAnimations(null, new AnimationData(AnimationDataType.FINISH, Convert.ToInt32 (winner)));
	}
}
