namespace PelnoTra
{
    /// <summary>
    /// 红名BUFF：the role is in RoleState.RedName while it lasts.
    /// </summary>
    public class BuffRedName : StateBuff
    {
        public BuffRedName(BuffInfo aBuff)
            : base(aBuff, RoleState.RedName)
        {
        }
    }
}
