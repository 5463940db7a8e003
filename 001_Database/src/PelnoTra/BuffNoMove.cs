namespace PelnoTra
{
    /// <summary>
    /// 定身BUFF：the role is in RoleState.NoMove while it lasts.
    /// </summary>
    public class BuffNoMove : StateBuff
    {
        public BuffNoMove(BuffInfo aBuff)
            : base(aBuff, RoleState.NoMove)
        {
        }
    }
}
