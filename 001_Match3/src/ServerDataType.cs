/// <summary>
/// Picks which URL set ServerConfigData.SetUrlBase makes current: prod or staging.
/// </summary>
public enum ServerDataType
{
	Production,
	Staging
}
