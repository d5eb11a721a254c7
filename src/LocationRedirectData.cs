/// <summary>
/// Empty type with only a parameterless constructor; it carries no data.
/// </summary>
public class LocationRedirectData
{
	public LocationRedirectData(){}
}
