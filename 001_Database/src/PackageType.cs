/// <summary>
/// Where BackpackInfoManager.GetItemNum counts: type 1 is the currencies.
/// </summary>
public static class PackageType
{
    public const int Main = 1;
}
