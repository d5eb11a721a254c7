/*
 * Maps effect image ids to image names: the constructor fills a fixed table and getTexture looks
 * names up by id.
 */
using System.Collections.Generic;

public class EffectImageConstants
{
	public const int IMAGE_BLOW_SUPER = 1;
	public const int IMAGE_BLOW_DODGE = 2;
	public const int IMAGE_BLOW_BLOCK = 3;

	private Dictionary<int, string> idToImageName = new Dictionary<int, string>();

	public EffectImageConstants ()
	{
		idToImageName.Add(196, "a2_effect_losses");
		idToImageName.Add(194, "a2_effect_attack");
		idToImageName.Add(235, "a2_effect_protection");
		idToImageName.Add(198, "a2_effect_stunning");
		idToImageName.Add(195, "a2_effect_block");
		idToImageName.Add(197, "a2_effect_absorbent");
		idToImageName.Add(192, "a2_effect_hits_plus");
		idToImageName.Add(193, "a2_effect_maxhits");
		idToImageName.Add(236, "a2_effect_hits_minus");
		idToImageName.Add(237, "a2_effect_hits_toxic");
		// Id 0 is registered with a null name, so getTexture(0) returns null rather than throwing.
		idToImageName.Add(0, null);
		idToImageName.Add(IMAGE_BLOW_SUPER, "a3_blow-super");
		idToImageName.Add(IMAGE_BLOW_DODGE, "a3_blow-dodge");
		idToImageName.Add(IMAGE_BLOW_BLOCK, "a3_blow-block");
	}

	public string getTexture(int id){
		// Uses the dictionary indexer, so an id missing from the table throws
		// KeyNotFoundException.
		return idToImageName[id];
	}
}
