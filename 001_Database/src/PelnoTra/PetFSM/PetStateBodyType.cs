namespace PelnoTra.PetFSM
{
    /// <summary>
    /// 宠物状态下的形体
    /// </summary>
    public enum PetStateBodyType
    {
        PSBT_Normal,
    }
}
