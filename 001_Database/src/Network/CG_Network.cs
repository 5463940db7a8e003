/*
 * Declares BaseMessage handler delegates: a bool-returning default-rule handler and a void
 * handler.
 */
using Network;
using Network.Messages;

namespace Network
{
    /// <summary>
    /// 消息处理函数默认规则
    /// </summary>
    /// <param name="msg">消息</param>
    public delegate bool NetMessageDefaultHandler(BaseMessage msg);

    public delegate void NetMessageHandler(BaseMessage msg);
   
}
