namespace TaskSys
{
    /// <summary>
    /// Result of a talk request to an NPC (GS2U_TalkToNpcResult.m_result).
    /// </summary>
    public enum eTalkNpcResultType
    {
        Succeed = 0,
    }
}
