/*
 * Pairs a received MailInfo with an integer sort time used to order mail.
 */
using Network.Messages;



public class MailInfoEx

{
    public int m_sortTime;
    public MailInfo m_mailInfo;
    public MailInfoEx(MailInfo mailInfo)
    {
        m_mailInfo = mailInfo;
    }
    
}
