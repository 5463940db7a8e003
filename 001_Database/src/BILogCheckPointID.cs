/// <summary>
/// Check points of the start that are marked in the platform's BI log (PlatformInterface.LogMark).
/// </summary>
public static class BILogCheckPointID
{
	public const int Preload = 1;
	public const int Proceed = 2;
}
