/// <summary>
/// Operation numbers of the item messages.
/// </summary>
public class GwMsgId
{
    /// <summary>
    /// Operations on the gems of an equipment slot (U2GS_GemOperate.m_opType); InlayGemUpPanel
    /// sends 1 and 4 for its two upgrades.
    /// </summary>
    public enum ITEMOP_T
    {
        EQUIP_BOX_INLAY = 2,
        EQUIP_BOX_STRIPGEM = 3,
    }
}
