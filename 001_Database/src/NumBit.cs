/// <summary>
/// Digit counts UIData.GetStrNum shortens a number to.
/// </summary>
public static class NumBit
{
    public const int BIT_4 = 4;
}
