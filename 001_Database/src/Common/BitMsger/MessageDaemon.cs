/*
 * Queues messages of one type, each with an optional delay, and hands each due message to the
 * registered handlers through Call. A fixed pool of proxies backs the queue. PostMessage takes a
 * proxy from the pool and returns its message for the caller to fill, and Tick, Flush and Erase
 * put proxies back after dispatch. While a dispatch loop runs, m_msgPoolLock sends new posts to a
 * side list, which Tick handles after its main pass.
 */
using System;
using System.Collections.Generic;

using Object = System.Object;

namespace Common.BitMsger
{
	public class MessageDaemon : MessagePublisher
	{
		Type m_msgType;

		/// <summary>
		/// Idle proxies. AllocMsg takes from the end and FreeMsg returns to the front, so no more
		/// than poolSize messages can be pending at once.
		/// </summary>
		private LinkedList<MessageProxy> m_pool					= new LinkedList<MessageProxy>();
		/// <summary>
		/// Pending messages in posting order; Tick and Flush walk this list front to back.
		/// </summary>
		private LinkedList<MessageProxy> m_msgInfoPool			= new LinkedList<MessageProxy>();
		/// <summary>
		/// Messages posted while m_msgPoolLock is set, so the loop walking m_msgInfoPool does not
		/// see its list grow.
		/// </summary>
		private LinkedList<MessageProxy> m_cachedMsgInfoPool	= new LinkedList<MessageProxy>();

		public MessageDaemon(Int32 poolSize, Type msgType)
		{
			m_msgType = msgType;

			for (int i = 0; i < poolSize; i++) {
				m_pool.AddLast(new MessageProxy(Activator.CreateInstance(msgType) as BaseMessage));
			}
		}

		public override int GetMessageTypeId()
		{
			return m_msgType.GetHashCode();
		}

		/// <summary>
		/// Returns null once the pool is empty, and PostMessage passes that null on to its caller.
		/// </summary>
		protected MessageProxy AllocMsg()
		{
			if (m_pool.Count > 0) {
				MessageProxy msgInfo = m_pool.Last.Value;
				msgInfo.Reset();
				m_pool.RemoveLast();
				return msgInfo;
			} else {
				return null;
			}
		}
		protected void FreeMsg(MessageProxy msgInfo)
		{
			if (msgInfo != null) {
				// The message is disposed before its proxy goes back to the pool; AllocMsg also
				// resets the proxy before reuse.
				msgInfo.msg.Dispose();
				m_pool.AddFirst(msgInfo);
			}
		}

		/// <summary>
		/// Dispatches every queued message now, ignoring its delay, then empties the queue. The
		/// proxies go back to the pool.
		/// </summary>
		public override void Flush()
		{
			try
			{
				m_msgPoolLock = true;
				for (LinkedListNode<MessageProxy> item = m_msgInfoPool.First; item != null; item = item.Next) {
					Call(item.Value.msg);
					FreeMsg(item.Value);
				}
				m_msgInfoPool.Clear();
			}
			finally
			{
				m_msgPoolLock = false;
			}
		}
		
		/// <summary>
		/// Keeps, in order, the queued messages for which func returns true and frees the rest;
		/// when none are kept the queue is emptied.
		/// </summary>
		public void Erase(Func<BaseMessage, Boolean> func)
		{
			try
			{
				m_msgPoolLock = true;
				LinkedList<MessageProxy> tmpList = null;
				for (LinkedListNode<MessageProxy> item = m_msgInfoPool.First; item != null; item = item.Next) {
					if (!func(item.Value.msg)) {
						FreeMsg(item.Value);
					}
					else {
						if (tmpList == null) {
							tmpList = new LinkedList<MessageProxy>();
						}
						tmpList.AddLast(item.Value);
					}
				}
				if (tmpList != null) {
					m_msgInfoPool = tmpList;
				} else {
					m_msgInfoPool.Clear();
				}
			}
			finally
			{
				m_msgPoolLock = false;
			}
		}

		public override BaseMessage PostMessage(float delayTime = 0.0f)
		{
			// A clear requested through ClearMsgPool is applied here before the new message is
			// queued, so the new message survives it.
			if (m_needReset) {
				for (LinkedListNode<MessageProxy> item = m_msgInfoPool.First; item!=null; item=item.Next) {
					FreeMsg(item.Value);
				}
				for (LinkedListNode<MessageProxy> item = m_cachedMsgInfoPool.First; item!=null; item=item.Next) {
					FreeMsg(item.Value);
				}
				m_msgInfoPool.Clear();
				m_cachedMsgInfoPool.Clear();
				m_needReset = false;
			}

			MessageProxy msgInfo = AllocMsg();
			if (msgInfo != null) {
				if (!m_msgPoolLock) {
					m_msgInfoPool.AddLast(msgInfo);
				} else {
					m_cachedMsgInfoPool.AddLast(msgInfo);
				}
				// The delay counts down in Tick by the elapsed time passed in; a delay of 0
				// dispatches on the next Tick.
				msgInfo.delay = delayTime;
				return msgInfo.msg;
			}
			return null;
		}
		public override void Tick(float elapsedTime)
		{
			// m_discard 为上一次tick invoke处理中传入的信号值
			m_discard = false;
			try
			{
				m_msgPoolLock = true;
				LinkedListNode<MessageProxy> iter = m_msgInfoPool.First;

				while (iter != null) {
					LinkedListNode<MessageProxy> next = iter.Next;
					MessageProxy msgInfo = iter.Value;
					msgInfo.delay -= elapsedTime;
					// Example: a delay of 0.25 with ticks of 0.1 dispatches on the third tick,
					// when the delay reaches about -0.05.
					if ( msgInfo.delay <= 0.0f ) {
						Call(msgInfo.msg);
						// A handler called DiscardMsgPool, so the rest of this pass is skipped and
						// the whole queue is freed below.
						if (m_discard) {
							m_needReset = true;
							break;
						}
						FreeMsg(iter.Value);
						m_msgInfoPool.Remove(iter);
					}
					iter = next;
				}
			}
			finally
			{
				m_msgPoolLock = false;
			}

			// These are messages posted by handlers during the pass above. Due ones are dispatched
			// now, and the others move to the main queue with this tick's time already taken off.
			if (m_cachedMsgInfoPool.Count > 0 && !m_needReset) {
				LinkedListNode<MessageProxy> iter = m_cachedMsgInfoPool.First;
				while(iter!= null){
					LinkedListNode<MessageProxy> next = iter.Next;
					MessageProxy msgInfo = iter.Value;
					msgInfo.delay -= elapsedTime;
					if (msgInfo.delay <= 0.0f) {
						Call(msgInfo.msg);
						if (m_discard) {
							m_needReset = true;
							break;
						}
					}else {
						m_msgInfoPool.AddLast(msgInfo);
						// Nulling it keeps FreeMsg from returning a proxy that is still queued.
						msgInfo = null;
					}
					FreeMsg(msgInfo);
					m_cachedMsgInfoPool.Remove(iter);
					iter = next;
				}
				m_cachedMsgInfoPool.Clear();
			}
			if (m_needReset) {
				for (LinkedListNode<MessageProxy> item = m_msgInfoPool.First; item!=null; item=item.Next) {
					FreeMsg(item.Value);
				}
				for (LinkedListNode<MessageProxy> item = m_cachedMsgInfoPool.First; item!=null; item=item.Next) {
					FreeMsg(item.Value);
				}
				m_msgInfoPool.Clear();
				m_cachedMsgInfoPool.Clear();
				m_needReset = false;
			}
		}
	}
}
