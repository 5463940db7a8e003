namespace Common.GameManager
{
    /// <summary>
    /// What a pushed state cue does to the cues below it. The low 16 bits are the action:
    /// bit 0 lets a cue render, bit 1 lets it tick (so the top cue, reset to TickAndRender every
    /// update, keeps running), Terminate removes the cue below. The high bits are flags read by
    /// StateCue: Recursive carries the action on down the stack, StopRecursive stops a recursive
    /// action at the cue that carries it.
    /// </summary>
    public enum ReservedAction : uint
    {
        Suspend         = 0,
        OnlyRender      = 1,
        OnlyTick        = 2,
        TickAndRender   = 3,
        Terminate       = 4,

        Recursive       = 0x80000000,

        //! the current state is put on hold below the new one.
        InteruptCurrent = Suspend,
        //! the current state is replaced, the ones below it stay.
        CLEAR_ONLY      = Terminate,
        NoNeed          = Terminate,
        LOAD_PLAYER     = Terminate,
        ReLoadNoUnLoad  = Terminate,
        //! every state is removed, the new one is left alone on the stack.
        ClearAll        = Terminate | Recursive,
        CLEAR_HISTORY   = Terminate | Recursive,
    }
}
