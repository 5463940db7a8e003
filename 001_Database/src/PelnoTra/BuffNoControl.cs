namespace PelnoTra
{
    /// <summary>
    /// 失控BUFF：no role state of its own.
    /// </summary>
    public class BuffNoControl : Buff
    {
        public BuffNoControl(BuffInfo aBuff)
            : base(aBuff)
        {
        }
    }
}
