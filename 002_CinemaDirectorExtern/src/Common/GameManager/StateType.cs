namespace Common.GameManager
{
    /// <summary>
    /// Life of a state cue, in order: a cue at End or later is finished and only moves on to
    /// Exited.
    /// </summary>
    public enum StateType
    {
        New,
        TransIn,
        Running,
        Suspend,
        TransOut,
        End,
        Exited,
    }
}
