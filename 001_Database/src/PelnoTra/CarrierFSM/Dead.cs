namespace PelnoTra.CarrierFSM
{
    /// <summary>
    /// 载具消亡状态
    /// </summary>
    public class Dead : PelnoTra.Dead
    {
    }
}
