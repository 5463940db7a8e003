namespace PelnoTra
{
    /// <summary>
    /// 服务体验卡BUFF：the role is in RoleState.Experience while it lasts.
    /// </summary>
    public class BuffExperience : StateBuff
    {
        public BuffExperience(BuffInfo aBuff)
            : base(aBuff, RoleState.Experience)
        {
        }
    }
}
