/// <summary>
/// Enumerations shared by the rune and attribute displays.
/// </summary>
public static class Enums
{
    /// <summary>
    /// How an attribute value counts (m_calcType): 1 is a percentage.
    /// </summary>
    public enum AttributCalc
    {
        Percent = 1,
    }
}
