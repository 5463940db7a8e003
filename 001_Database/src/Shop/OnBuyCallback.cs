using Network;

namespace Shop
{
    /// <summary>
    /// 购买之后的响应回调函数
    /// </summary>
    /// <param name="itemid">道具ID</param>
    /// <param name="num">该道具数量</param>
    public delegate void OnBuyCallback(int itemid, int num);
}
