/// <summary>
/// The rune table's Type values: Common is the kind worn by the player (0), as RuneManager
/// compares them.
/// </summary>
public static class RuneType
{
    public const int Common = 0;
}
