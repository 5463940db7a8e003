namespace GameLogic
{
    /// <summary>
    /// How an error is shown. A stored 0 is no style set, so the styles count from 1.
    /// </summary>
    public enum ERROR_TIP_TYPE
    {
        TOP = 1,
    }
}
