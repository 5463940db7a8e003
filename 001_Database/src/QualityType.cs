/// <summary>
/// Qualities of the rune table; Invalid is a rune without one.
/// </summary>
public enum QualityType
{
    Invalid,
}
