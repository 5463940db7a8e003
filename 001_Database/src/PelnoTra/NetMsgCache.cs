/*
 * Buffers the network messages received in one frame in arrival order, each tagged with an integer
 * lifeIndex. ForEachQueuedMessage replays, in that order, only the messages whose tag matches the
 * given value. Messages stay buffered until ClearPerFrameCache or ClearAll empties the buffer, so
 * replay must happen before clearing.
 */
using System.Collections.Generic;
using Network.Messages;
using System;

namespace PelnoTra
{
    /// <summary>
    /// 由于网络协议需要排序
    /// 每帧收到的消息需要先缓存
    /// 然后根据时间顺序排序
    /// 克服当收到服务器的验证通过消息时
    /// 但实体还未创建失效的问题
    /// （这里的处理顺序严格的依赖于_UpdateUnity方法中的调用顺序）
    /// </summary>
    public class NetMsgCache
    {
        public void ForEachQueuedMessage(Action<BaseMessage> action, int lifeIndex)
        {
            for (int i = 0; i < m_queue.Count; ++i)
            {
                MsgItem item = m_queue[i];
                if (item.lifeIndex == lifeIndex)
                {
                    action(item.msg);
                }
            }
        }

        /// <summary>
        /// Appends without checking for duplicates or null messages, so a message cached twice is
        /// replayed twice.
        /// </summary>
        public void PreFrameCache(BaseMessage msg, int lifeIndex)
        {  
            MsgItem item = new MsgItem(msg, lifeIndex);
            m_queue.Add(item);
        }

        public void ClearPerFrameCache()
        {
            m_queue.Clear();
        }

        public void ClearAll()
        {
            ClearPerFrameCache();
        }

        class MsgItem
        {
            internal Network.Messages.BaseMessage msg;
            internal int lifeIndex;
            internal MsgItem(Network.Messages.BaseMessage _msg, int _lifeIndex)
            {
                msg = _msg; lifeIndex = _lifeIndex;
            }
        }

        List<MsgItem> m_queue = new List<MsgItem>();
    }
}
