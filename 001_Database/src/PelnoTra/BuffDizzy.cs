namespace PelnoTra
{
    /// <summary>
    /// 眩晕BUFF：the role is in RoleState.Dizzy while it lasts.
    /// </summary>
    public class BuffDizzy : StateBuff
    {
        public BuffDizzy(BuffInfo aBuff)
            : base(aBuff, RoleState.Dizzy)
        {
        }
    }
}
