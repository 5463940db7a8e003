/*
 * Holds pending disappear broadcasts in a first-in, first-out linked list, each with its own
 * countdown, so they are delivered after a short delay. Callers add messages with EnCache and call
 * Tick each frame. Tick lowers every countdown and passes expired items at the head to a handler
 * together with the shared m_scene. Remove can take individual entity codes out of queued messages
 * before they fire. ClearAll sends everything to the handler at once and empties the queue even
 * when the handler throws.
 */
using System.Collections.Generic;

namespace PelnoTra
{
    public class EntityDisapearMsgCache
    {
        public class DisapearMsgCacheItem
        {
            public Network.Messages.GS2U_BroadcastDisapear m_msg;
            /// <summary>
            /// Seconds left before Tick delivers this item; every item starts at 0.5.
            /// </summary>
            public float m_delay = 0.5f;
            public DisapearMsgCacheItem(Network.Messages.GS2U_BroadcastDisapear msg)
            {
                m_msg = msg;
            }

            public DisapearMsgCacheItem(List<ulong> codeList)
            {
                if (null != codeList)
                {
                    Network.Messages.GS2U_BroadcastDisapear msg = new Network.Messages.GS2U_BroadcastDisapear();
                    // The list is stored by reference, so later Remove calls change the same list
                    // the caller passed in.
                    msg.m_code = codeList;
                    m_msg = msg;
                }
            }
        }

        /// <summary>
        /// Scene handed to every handler call made by Tick and ClearAll.
        /// </summary>
        public Scene m_scene;
        LinkedList<DisapearMsgCacheItem> m_queue = new LinkedList<DisapearMsgCacheItem>();

        public void EnCache(Network.Messages.GS2U_BroadcastDisapear msg)
        {
            m_queue.AddLast(new DisapearMsgCacheItem(msg));
        }

        public void EnCache(DisapearMsgCacheItem item)
        {
            m_queue.AddLast(item);
        }

        /// <summary>
        /// Takes one code out of every queued message that holds it; List.Remove drops only the
        /// first match in each list. Messages left with no codes are dropped from the queue.
        /// Example: a queue of [{1,2},{2}] after Remove(2) becomes [{1}], and the call returns
        /// true.
        /// </summary>
        public bool Remove(ulong code)
        {
            bool ret = false;
            LinkedListNode<DisapearMsgCacheItem> current = m_queue.First;
            while (null != current)
            {
                DisapearMsgCacheItem item = current.Value;
                // Next is read before the current node can be unlinked, because a removed node's
                // Next becomes null.
                LinkedListNode<DisapearMsgCacheItem> next = current.Next;
                try
                {
                    List<ulong> li = item.m_msg.m_code;
                    if (null != li && li.Count>0 )
                    {
                        ret |= li.Remove(code);
                        // remove containing item if contained code is empty
                        if (0 == li.Count)
                        {
                            // Removing by value unlinks the first node holding this item; the
                            // saved next pointer keeps the walk going.
                            m_queue.Remove(item);
                        }
                    }
                }
                finally
                {
                    current = next;
                }
            }

            return ret;
        }

        /// <summary>
        /// Batch form of the single-code overload. Each uint is widened to ulong before removal. A
        /// null or empty batch returns false without touching the queue.
        /// </summary>
        public bool Remove(List<uint> codeList)
        {
            bool ret = false;
            if (null != codeList && codeList.Count > 0)
            {
                LinkedListNode<DisapearMsgCacheItem> current = m_queue.First;
                while (null != current)
                {
                    DisapearMsgCacheItem item = current.Value;
                    LinkedListNode<DisapearMsgCacheItem> next = current.Next;
                    try
                    {
                        List<ulong> li = item.m_msg.m_code;
                        if (null != li && li.Count > 0)
                        {
                            // remove each code
                            for (int i = 0; i < codeList.Count; ++i)
                            {
                                // The |= means one successful removal anywhere makes the result
                                // true.
                                ret |= li.Remove((ulong)codeList[i]);
                            }

                            // remove containing item if contained code is empty
                            if (0 == li.Count)
                            {
                                m_queue.Remove(item);
                            }
                        }
                    }
                    finally
                    {
                        current = next;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Passes every queued message to the handler in queue order, then clears the queue; with a
        /// null handler the queue is only cleared. If the handler throws, the exception leaves
        /// after the outer finally has cleared the queue, so the items not yet handled are
        /// discarded.
        /// </summary>
        public void ClearAll(System.Action<Scene, Network.Messages.GS2U_BroadcastDisapear> handler)
        {
            try
            {
                if (null != handler)
                {
                    // handle all items left in queue
                    LinkedListNode<DisapearMsgCacheItem> current = m_queue.First;
                    while (null != current)
                    {
                        DisapearMsgCacheItem item = current.Value;
                        try
                        {
                            // handle item
                            handler(m_scene, item.m_msg);
                        }
                        finally
                        {
                            current = current.Next;
                        }
                    }
                }
            }
            finally
            {
                m_queue.Clear();
            }
        }

        /// <summary>
        /// Items are added in order with the same starting delay, so they run out in order. Only
        /// the head's delay needs checking, though every item's delay is decremented on each tick.
        /// </summary>
        public void Tick(float dt, System.Action<Scene, Network.Messages.GS2U_BroadcastDisapear> handler)
        {
            // Every item loses dt, not only the head, so items further back keep ageing while they
            // wait.
            for (LinkedListNode<DisapearMsgCacheItem> node = m_queue.First; null != node; node = node.Next)
            {
                node.Value.m_delay -= dt;
            }

            LinkedListNode<DisapearMsgCacheItem> current = m_queue.First;
            while (null != current)
            {
                DisapearMsgCacheItem item = current.Value;

                // break to opt code
                if (item.m_delay > 0.0f)
                {
                    break;
                }

                try
                {
                    // handle item
                    handler(m_scene, item.m_msg);
                }
                finally
                {
                    // go next
                    m_queue.RemoveFirst();
                    current = m_queue.First;
                }
            }
        }
    }
}
