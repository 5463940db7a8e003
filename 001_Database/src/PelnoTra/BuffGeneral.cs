namespace PelnoTra
{
    /// <summary>
    /// 普通BUFF：only its effect, icon and signals.
    /// </summary>
    public class BuffGeneral : Buff
    {
        public BuffGeneral(BuffInfo aBuff)
            : base(aBuff)
        {
        }
    }
}
