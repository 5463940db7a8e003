namespace PelnoTra
{
    /// <summary>
    /// 缩放BUFF：the role is in RoleState.BuffScale while it lasts.
    /// </summary>
    public class BuffScale : StateBuff
    {
        public BuffScale(BuffInfo aBuff)
            : base(aBuff, RoleState.BuffScale)
        {
        }
    }
}
