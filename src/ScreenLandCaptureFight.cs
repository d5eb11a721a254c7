/// <summary>
/// The capture fight of a land, defenders against attackers; laid out as the qualification fight screen.
/// </summary>
public class ScreenLandCaptureFight : ScreenLandQualificationFight
{
    private static readonly ScreenLandCaptureFight _instance = new ScreenLandCaptureFight();

    public static new ScreenLandCaptureFight Instance { get { return _instance; } }

    protected override string titleKey { get { return "land_capture"; } }

    public static new void show(long fightId)
    {
        Instance.open(fightId);
    }
}
