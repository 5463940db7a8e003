using PelroTo;

namespace PelnoTra.PlayerFSM
{
    /// <summary>
    /// 玩家停止移动：the move ends where the stop command puts the player, then the player idles.
    /// </summary>
    public class MoveStop : TransitionState
    {
        public MoveStop()
            : base(EntityState.MoveStop, EntityState.Idle)
        {
        }
    }
}
