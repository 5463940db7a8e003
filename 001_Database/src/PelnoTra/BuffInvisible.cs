namespace PelnoTra
{
    /// <summary>
    /// 隐身BUFF：the role is in RoleState.Invisible while it lasts.
    /// </summary>
    public class BuffInvisible : StateBuff
    {
        /// <summary>
        /// Set when an invisible remote player leaves the scene, just before its entity is removed.
        /// </summary>
        public static bool isRemove = false;

        public BuffInvisible(BuffInfo aBuff)
            : base(aBuff, RoleState.Invisible)
        {
        }
    }
}
