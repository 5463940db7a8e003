namespace PelnoTra
{
    /// <summary>
    /// 隐身BUFF：the role is in RoleState.Invisible while it lasts.
    /// </summary>
    public class BuffInvisible : StateBuff
    {
        /// <summary>
        /// Set when a remote player that is still invisible leaves the scene (its entity is deleted
        /// before the buff ends).
        /// </summary>
        public static bool isRemove;

        public BuffInvisible(BuffInfo aBuff)
            : base(aBuff, RoleState.Invisible)
        {
        }
    }
}
