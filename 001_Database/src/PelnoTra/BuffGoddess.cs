namespace PelnoTra
{
    /// <summary>
    /// 女神祝福BUFF：the role is in RoleState.BuffGoddessState while it lasts.
    /// </summary>
    public class BuffGoddess : StateBuff
    {
        public BuffGoddess(BuffInfo aBuff)
            : base(aBuff, RoleState.BuffGoddessState)
        {
        }
    }
}
