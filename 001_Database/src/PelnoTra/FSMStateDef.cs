namespace PelnoTra
{
    /// <summary>
    /// State ids by the name and number combat checks read them with: the role states of the PFSM
    /// (RoleState numbers) and the action states of the FSM (EntityState numbers).
    /// </summary>
    public static class FSMStateDef
    {
        // PFSM
        public const uint Stiff_3 = 3;
        public const uint Freeze_4 = 4;
        public const uint Silence_6 = 6;
        public const uint Disarm_7 = 7;
        public const uint FadeOut_8 = 8;
        public const uint TwoHel_14 = 14;
        public const uint Mech_15 = 15;
        public const uint PKRed_16 = 16;
        public const uint Distortion_21 = 21;
        public const uint CantSelected_26 = 26;

        // FSM
        public const uint Dead_4 = 4;
        public const uint UsingSkill_16 = 16;
    }
}
