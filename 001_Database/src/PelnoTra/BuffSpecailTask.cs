namespace PelnoTra
{
    /// <summary>
    /// 特殊任务BUFF：the role is in RoleState.SpecialTask while it lasts.
    /// </summary>
    public class BuffSpecailTask : StateBuff
    {
        public BuffSpecailTask(BuffInfo aBuff)
            : base(aBuff, RoleState.SpecialTask)
        {
        }
    }
}
