namespace PelnoTra
{
    /// <summary>
    /// 技能槽类型：the byte a slot message carries, and the marks of a slot change.
    /// </summary>
    public static class SkillSlotType
    {
        public const byte SkillSlot_Init = 0;
        public const byte SkillSlot_Passive = 1;
        public const byte SkillSlot_Tansform = 2;

        public const byte SlotType_Switch = 0;
        public const byte SlotType_Unload = 1;
    }
}
