namespace PelnoTra
{
    /// <summary>
    /// Role states by the names scene code uses for them.
    /// </summary>
    public enum EntityFSMStateType
    {
        GODDESS_BUFF = (int)RoleState.BuffGoddessState,
    }
}
