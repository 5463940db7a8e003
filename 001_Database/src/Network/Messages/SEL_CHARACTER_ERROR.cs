namespace Network.Messages
{
    /// <summary>
    /// Result of selecting a character (GS2U_SelPlayerResult.m_result). No message or table here
    /// gives the number of a success: 0, as the other result codes here.
    /// </summary>
    public enum SEL_CHARACTER_ERROR
    {
        OK = 0,
    }
}
