/*
 * Keeps one publisher per message type id in a process-wide instance, which is created on the
 * first access to shared. Publishers are added and removed by type id and looked up by id. Tick
 * forwards elapsed time only to publishers that report IsAutoTickMsg.
 */
using System.Collections.Generic;

using static Common.Utils;

namespace Common
{
    public class MessageService
    {
        private static MessageService _sharedInstance;
        public static MessageService shared
        {
            get
            {
                if (_sharedInstance == null)
                    _sharedInstance = new MessageService();
                return _sharedInstance;
            }
        }

        private Dictionary<int, BitMsger.MessagePublisherBase> m_publisherTable = new Dictionary<int, BitMsger.MessagePublisherBase>();


        /// <summary>
        /// 目前只需要添加每个消息类型对应的发布者对象，订阅者对象有业务层控制自己加减
        /// </summary>
        /// <param name="msgPublisher"></param>
        /// <returns></returns>
        public bool AddPublisher(BitMsger.MessagePublisherBase msgPublisher)
        {
            if (msgPublisher == null)
                return false;
            // The key comes from the publisher itself. If that id is already taken, the existing
            // entry is kept and false is returned, so a second publisher for the same type is
            // rejected rather than replacing the first.
            int idx = msgPublisher.GetMessageTypeId();
            BitMsger.MessagePublisherBase pp = null;
            if (m_publisherTable.TryGetValue(idx, out pp) == false)
            {
                m_publisherTable.Add(idx, msgPublisher);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool RemovePublisher(BitMsger.MessagePublisherBase msgPublisher)
        {
            if (msgPublisher == null)
                return false;
            // Removal goes by type id, so it removes whatever publisher is registered under that
            // id, even a different instance.
            int idx = msgPublisher.GetMessageTypeId();
            return RemovePublisher(idx);
        }

        public bool RemovePublisher(int msgId)
        {
            BitMsger.MessagePublisherBase pp = null;
            if (m_publisherTable.TryGetValue(msgId, out pp))
            {
                m_publisherTable.Remove(msgId);
                return true;
            }
            else
                return false;
        }

        public BitMsger.MessagePublisherBase GetMessagePublisher(int msgId)
        {
            BitMsger.MessagePublisherBase pp = null;
            // An unregistered id gives null instead of throwing.
            if (m_publisherTable.TryGetValue(msgId, out pp))
                return pp;
            else
                return null;
        }

        private void Tick(float elapsedTime)
        {
            foreach (var vp in m_publisherTable)
            {
                if (vp.Value.IsAutoTickMsg())
                {
                    vp.Value.Tick(elapsedTime);
                }
            }
        }
    }
}
