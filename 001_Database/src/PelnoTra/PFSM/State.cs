namespace PelnoTra.PFSM
{
    /// <summary>
    /// The PFSM state ids callers test by name (the numbers of RoleState).
    /// </summary>
    public enum State
    {
        Transform = (int)RoleState.TransformTo,
    }
}
