namespace PelroTo
{
    /// <summary>
    /// Action state ids by the names actors use.
    /// </summary>
    public static class ActorId
    {
        public const uint Idle = (uint)EntityState.Idle;
    }
}
