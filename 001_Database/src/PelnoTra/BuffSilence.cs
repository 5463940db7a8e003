namespace PelnoTra
{
    /// <summary>
    /// 禁锢BUFF：the role is in RoleState.Silence while it lasts.
    /// </summary>
    public class BuffSilence : StateBuff
    {
        public BuffSilence(BuffInfo aBuff)
            : base(aBuff, RoleState.Silence)
        {
        }
    }
}
