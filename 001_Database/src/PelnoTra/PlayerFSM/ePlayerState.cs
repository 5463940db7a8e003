namespace PelnoTra.PlayerFSM
{
    /// <summary>
    /// The player's action states by the names the blackboard tests.
    /// </summary>
    public enum ePlayerState
    {
        LifeSkill = (int)PelroTo.EntityState.UseLifeSkill,
    }
}
