namespace Network
{
    /// <summary>
    /// Result codes of the server's answers (m_reason); NONE is success.
    /// </summary>
    public enum Message_RC
    {
        NONE,
    }
}
