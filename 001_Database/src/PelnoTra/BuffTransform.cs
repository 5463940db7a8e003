namespace PelnoTra
{
    /// <summary>
    /// 变身BUFF：the role is in RoleState.TransformTo while it lasts.
    /// </summary>
    public class BuffTransform : StateBuff
    {
        public BuffTransform(BuffInfo aBuff)
            : base(aBuff, RoleState.TransformTo)
        {
        }
    }
}
