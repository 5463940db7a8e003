namespace PelnoTra
{
    /// <summary>
    /// PFSM state ids of player activities. They follow the RoleState ids; no role state is made
    /// for them (Character.CreateSateByID), so a PFSM never holds one.
    /// </summary>
    public static class PlayerState
    {
        public const uint hold = (uint)RoleState.Count + 10;
        public const uint gather = hold + 1;
        public const uint WJEquipmentRSFail = hold + 2;
    }
}
