namespace PelroTo
{
    public enum VFXState
    {
        None,
        Playing,
        Stoped,
        Finished,
        Release,

        // The names callers also use for the same states.
        Running = Playing,
        Completed = Finished,
    }
}
