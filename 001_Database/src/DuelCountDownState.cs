/// <summary>
/// Duel countdown phases; Undefine is 2, placed after Start and End rather than at 0.
/// </summary>
public enum DuelCountDownState
{
    Start= 0,
    End=1,
   Undefine=2,
}
