namespace PelnoTra.CarrierFSM
{
    /// <summary>
    /// 载具移动状态
    /// </summary>
    public class Move : PelnoTra.Move
    {
    }
}
