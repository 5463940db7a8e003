namespace PelnoTra
{
    /// <summary>
    /// PK保护BUFF：the role is in RoleState.PKProtect while it lasts.
    /// </summary>
    public class BuffPKProtect : StateBuff
    {
        public BuffPKProtect(BuffInfo aBuff)
            : base(aBuff, RoleState.PKProtect)
        {
        }
    }
}
