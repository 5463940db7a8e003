using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Step queues kept by state: ChangeTickQueue picks the queue of a state and starts it from
	/// its first step, and TickCurrentQueue advances that queue by one tick. A state may hold
	/// no queue (null): then nothing runs while it is current.
	/// </summary>
	public class QueueDataSystem<TState, TQueue> where TQueue : QueueDelegateSystem
	{
		private Dictionary<TState, TQueue> m_queues = new Dictionary<TState, TQueue>();
		private TState m_currentState = default(TState);
		private TQueue m_currentQueue = null;

		/// <summary>
		/// Adds or replaces the queue of a state.
		/// </summary>
		public void PushQueue(TState state, TQueue queue)
		{
			m_queues[state] = queue;
		}

		/// <summary>
		/// Ends the running queue and starts the one of state from its first step.
		/// </summary>
		public void ChangeTickQueue(TState state)
		{
			if (m_currentQueue != null)
			{
				m_currentQueue.EndTickQueueDelegateSystem();
			}
			m_currentState = state;
			TQueue queue;
			m_queues.TryGetValue(state, out queue);
			m_currentQueue = queue;
			if (m_currentQueue != null)
			{
				m_currentQueue.BeginTickQueueDelegateSystem();
			}
		}

		public TState GetCurrentState()
		{
			return m_currentState;
		}

		public void TickCurrentQueue()
		{
			if (m_currentQueue != null)
			{
				m_currentQueue.Tick();
			}
		}

		public void EndTickQueueDelegateSystem()
		{
			if (m_currentQueue != null)
			{
				m_currentQueue.EndTickQueueDelegateSystem();
			}
		}

		/// <summary>
		/// Ends the running queue and forgets every queue.
		/// </summary>
		public void Clear()
		{
			EndTickQueueDelegateSystem();
			m_queues.Clear();
			m_currentQueue = null;
			m_currentState = default(TState);
		}
	}
}
