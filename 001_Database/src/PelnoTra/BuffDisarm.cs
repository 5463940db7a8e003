namespace PelnoTra
{
    /// <summary>
    /// 缴械BUFF：the role is in RoleState.Disarm while it lasts.
    /// </summary>
    public class BuffDisarm : StateBuff
    {
        public BuffDisarm(BuffInfo aBuff)
            : base(aBuff, RoleState.Disarm)
        {
        }
    }
}
