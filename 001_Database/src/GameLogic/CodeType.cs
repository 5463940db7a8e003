namespace GameLogic
{
    /// <summary>
    /// Kinds of error code of the error descriptions; None is a code of no special kind.
    /// </summary>
    public enum CodeType
    {
        None,
    }
}
