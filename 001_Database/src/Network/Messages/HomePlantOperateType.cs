namespace Network.Messages
{
    /// <summary>
    /// Operations on a home plant (U2GS_HomePlantOperate_Request / GS2U_HomePlantOperate_Ack
    /// m_operateType). PlantOpMenuPanel sends 4 for its first button (water) and 6 for its third
    /// (pests).
    /// </summary>
    public enum HomePlantOperateType
    {
        WATER = 4,
        ELIMINATE_PESTIS = 6,
    }
}
