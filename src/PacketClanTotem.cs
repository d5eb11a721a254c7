/*
 * Builds the clan totem table from four parallel arrays and stores it in ClanManager, replacing
 * the previous list.
 */
using System.Collections.Generic;

public class PacketClanTotem : Packet {
	public int[] types;
	public int[] ratio;
	public int[] totemCostGold;
	public int[] totemFeeGold;
	
	public override void doJob (PacketContext context) {
		List<ClanManager.Totem> list = new List<ClanManager.Totem>();
		// The loop runs to types.Length, and index i of every array describes the same totem.
		for(int i = 0, length = types.Length; i < length; i++) {
			ClanManager.Totem totem = new ClanManager.Totem(types[i], ratio[i], totemCostGold[i], totemFeeGold[i]);
			list.Add(totem);
		}
		ClanManager.Instance.TotemsTable = list;
	}
}
