namespace PelnoTra.MonsterFSM
{
    /// <summary>
    /// 怪物移动状态
    /// </summary>
    public class Move : PelnoTra.Move
    {
    }
}
