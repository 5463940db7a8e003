/*
 * Base for a per-type message queue: it owns the handler list and the flags that the subclass's
 * Tick reads, and the subclass supplies posting, ticking and flushing.
 */
using System;
using System.Collections.Generic;

using Object = System.Object;

namespace Common.BitMsger {
	// 消息的生产者
	// 每种消息类型会注册到对应的管理器(MessageDaemon)上.
	// 消息队列支持加锁,加锁后插入的消息在当前Tick不会得到处理;或者可以设置为抛弃当前消息队列,跳出Tick
	public abstract class MessagePublisher : MessagePublisherBase {
		public delegate bool HandlerType(BaseMessage msg);
		protected LinkedList<HandlerType> m_callbackTable			= new LinkedList<HandlerType>();
		protected bool	m_msgPoolLock		= false;
		/// <summary>
		/// Set by ClearMsgPool; the queue is emptied at the next PostMessage or at the end of Tick.
		/// </summary>
		protected bool	m_needReset			= false;
		/// <summary>
		/// Set by DiscardMsgPool from inside a handler. Tick clears it at its start and drops the
		/// queue once it sees it.
		/// </summary>
		protected bool	m_discard			= false;
		protected bool m_isAutoTickMsg			= false;
        
		public abstract int GetMessageTypeId();
		public abstract BaseMessage PostMessage(float delayTime);
		public abstract void Tick(float time);
		public abstract void Flush();
		public void ClearMsgPool()
		{
			m_needReset = true;
		}
		public void DiscardMsgPool()
		{
			m_discard = true;
		}

		public Boolean IsAutoTickMsg()
		{
			return m_isAutoTickMsg;
		}

		public void EnableAutoTickMsg(bool enable = true)
		{
			m_isAutoTickMsg = enable;
		}

		public void ClearAllRegisterInfo()
		{
			m_callbackTable.Clear();
		}
		/// <summary>
		/// Delegate equality refuses the same method on the same target twice. Handlers run in
		/// registration order.
		/// </summary>
		public Boolean RegisterCallback(HandlerType callback)
		{
			for (LinkedListNode<HandlerType> item = m_callbackTable.First; item != null; item = item.Next) {
				if (item.Value.Equals(callback)) {
					return false;
				}
			}
			m_callbackTable.AddLast(callback);
			return true;
		}

		public Boolean UnregisterCallback(HandlerType callback)
		{
			for (LinkedListNode<HandlerType> item = m_callbackTable.First; item != null; item = item.Next) {
				if (item.Value.Equals(callback)) {
					m_callbackTable.Remove(item);
					return true;
				}
			}
			return false;
		}
		public Boolean Call(BaseMessage msg)
		{
			bool result = true;
			try {
				// Each handler is wrapped by the message's PreCall and PostCall, and an exception
				// in any step stops the remaining handlers for this message.
				for (LinkedListNode<HandlerType> item = m_callbackTable.First; item != null; item = item.Next) {
					msg.PreCall ();
					result = (item.Value (msg) && result);
					msg.PostCall ();
				}
			} catch (Exception) {
			}
			return true;
		}
	}
}
