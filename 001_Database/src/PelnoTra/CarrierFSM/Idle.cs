namespace PelnoTra.CarrierFSM
{
    /// <summary>
    /// 载具闲置状态
    /// </summary>
    public class Idle : PelnoTra.Idle
    {
    }
}
