namespace PelnoTra.MonsterFSM
{
    /// <summary>
    /// 怪物闲置状态
    /// </summary>
    public class Idle : PelnoTra.Idle
    {
    }
}
