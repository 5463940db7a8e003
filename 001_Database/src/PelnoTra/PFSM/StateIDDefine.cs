namespace PelnoTra.PFSM
{
    /// <summary>
    /// Ids of the PFSM states that keep a role from moving. They follow the RoleState ids; no role
    /// state is made for them (Character.CreateSateByID), so a PFSM never holds one.
    /// </summary>
    public enum StateIDDefine
    {
        PFSM_Dead = (int)RoleState.Count,
        PFSM_Sleep,
        PFSM_Deprivation,
    }
}
