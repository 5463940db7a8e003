namespace PelnoTra
{
    /// <summary>
    /// Action states by the names the player's behaviour tree tests.
    /// </summary>
    public enum FsmState
    {
        LifeSkill = (int)PelroTo.EntityState.UseLifeSkill,
    }
}
