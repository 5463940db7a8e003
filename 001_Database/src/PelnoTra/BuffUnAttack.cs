namespace PelnoTra
{
    /// <summary>
    /// 无敌技能判定BUFF：the role is in RoleState.UnAttack while it lasts.
    /// </summary>
    public class BuffUnAttack : StateBuff
    {
        public BuffUnAttack(BuffInfo aBuff)
            : base(aBuff, RoleState.UnAttack)
        {
        }
    }
}
