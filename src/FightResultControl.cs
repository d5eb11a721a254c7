/// <summary>
/// Controls of the fight result screen: its panel and the labels of the dropped things.
/// </summary>
public class FightResultControl {
	public UIPanel panel;
	public UILabel[] dropItems;
}
