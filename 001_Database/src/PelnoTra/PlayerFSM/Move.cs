namespace PelnoTra.PlayerFSM
{
    /// <summary>
    /// 玩家移动状态
    /// </summary>
    public class Move : PelnoTra.Move
    {
    }
}
