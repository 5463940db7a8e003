namespace PelnoTra
{
    /// <summary>
    /// 冰冻BUFF：the role is in RoleState.Freeze while it lasts.
    /// </summary>
    public class BuffFreeze : StateBuff
    {
        public BuffFreeze(BuffInfo aBuff)
            : base(aBuff, RoleState.Freeze)
        {
        }
    }
}
