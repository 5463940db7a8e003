namespace Goods
{
    /// <summary>
    /// One amount of money in a reward display.
    /// </summary>
    public class ShowMoneyInfo
    {
        public int moneyType = 0;
        public uint num = 0;
    }
}
