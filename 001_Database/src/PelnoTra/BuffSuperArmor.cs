namespace PelnoTra
{
    /// <summary>
    /// 霸体BUFF：the role is in RoleState.SuperArmor while it lasts.
    /// </summary>
    public class BuffSuperArmor : StateBuff
    {
        public BuffSuperArmor(BuffInfo aBuff)
            : base(aBuff, RoleState.SuperArmor)
        {
        }
    }
}
