namespace PelnoTra
{
    /// <summary>
    /// How a role gets off a mount (the down type of a mount-down request).
    /// </summary>
    public static class MountFreeState
    {
        public const int Driver = 0;
        public const int Passenger = 1;
    }
}
