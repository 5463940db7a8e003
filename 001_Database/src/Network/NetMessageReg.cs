using System;
using System.Collections.Generic;
using Network.Messages;

namespace Network
{
    /// <summary>
    /// A group of message handlers registered with Networker together and unregistered together
    /// by Dispose. Pairs come from Bind (the number registered in MessageFactory for the message
    /// class) or MakePair (a number given by hand).
    /// </summary>
    public class NetMessageReg : IDisposable
    {
        public static readonly Func<MessageType, NetMessageHandler, KeyValuePair<MessageType, NetMessageHandler>> MakePair =
            delegate(MessageType id, NetMessageHandler handler)
            {
                return new KeyValuePair<MessageType, NetMessageHandler>(id, handler);
            };

        public static KeyValuePair<MessageType, NetMessageHandler> Bind<T>(Action<T> handler) where T : BaseMessage
        {
            return MakePair(MessageFactory.GetMessageId<T>(), delegate(BaseMessage msg)
            {
                handler((T)msg);
            });
        }

        private KeyValuePair<MessageType, NetMessageHandler>[] m_pairs;

        public NetMessageReg(params KeyValuePair<MessageType, NetMessageHandler>[] pairs)
        {
            m_pairs = pairs;
            for (int i = 0; i < m_pairs.Length; i++)
            {
                Networker.Instance.Register(m_pairs[i].Key, m_pairs[i].Value);
            }
        }

        public void Dispose()
        {
            if (m_pairs == null)
            {
                return;
            }
            for (int i = 0; i < m_pairs.Length; i++)
            {
                Networker.Instance.UnRegister(m_pairs[i].Key, m_pairs[i].Value);
            }
            m_pairs = null;
        }
    }
}
