namespace PelnoTra
{
    /// <summary>
    /// 隐身BUFF：the role is in RoleState.Invisible while it lasts.
    /// </summary>
    public class BuffInvisible : StateBuff
    {
        public BuffInvisible(BuffInfo aBuff)
            : base(aBuff, RoleState.Invisible)
        {
        }
    }
}
