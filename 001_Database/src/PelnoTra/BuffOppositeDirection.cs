namespace PelnoTra
{
    /// <summary>
    /// 方向控制BUFF：the role is in RoleState.OppositeDirection while it lasts.
    /// </summary>
    public class BuffOppositeDirection : StateBuff
    {
        public BuffOppositeDirection(BuffInfo aBuff)
            : base(aBuff, RoleState.OppositeDirection)
        {
        }
    }
}
