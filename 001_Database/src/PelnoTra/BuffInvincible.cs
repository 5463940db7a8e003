namespace PelnoTra
{
    /// <summary>
    /// 无敌BUFF：the role is in RoleState.Invincible while it lasts.
    /// </summary>
    public class BuffInvincible : StateBuff
    {
        public BuffInvincible(BuffInfo aBuff)
            : base(aBuff, RoleState.Invincible)
        {
        }
    }
}
