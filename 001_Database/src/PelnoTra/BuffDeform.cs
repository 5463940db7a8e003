namespace PelnoTra
{
    /// <summary>
    /// 变形BUFF：the role is in RoleState.Deform while it lasts.
    /// </summary>
    public class BuffDeform : StateBuff
    {
        public BuffDeform(BuffInfo aBuff)
            : base(aBuff, RoleState.Deform)
        {
        }
    }
}
