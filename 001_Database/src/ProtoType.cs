/// <summary>
/// Numbers of the protocol's kinds of things.
/// </summary>
public class ProtoType
{
    /// <summary>
    /// Currencies (the numbers of WealthType).
    /// </summary>
    public enum Money
    {
        Gold = 0,
    }
}
