/// <summary>
/// Plain record of the reward amounts granted for one day number.
/// </summary>
public class BonusDailyRewardItem
{
	public int dayNumber;
	public int money;
	public int moneyReal;
	public int reputation;
	public int experience;
}
