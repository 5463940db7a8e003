using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// A free list of reusable objects of one type: Allocate takes a freed one or makes a new
	/// one, Free gives it back and clears the caller's reference. SimplePoolSweeper.Sweep empties
	/// every pool.
	/// </summary>
	public class SimplePool<T> where T : class, new()
	{
		private static SimplePool<T> s_sharedInstance = null;

		public static SimplePool<T> sharedInstance
		{
			get
			{
				if (s_sharedInstance == null)
				{
					s_sharedInstance = new SimplePool<T>();
					SimplePoolSweeper.Register(s_sharedInstance.Sweep);
				}
				return s_sharedInstance;
			}
		}

		private Stack<T> m_free = new Stack<T>();

		public T Allocate()
		{
			return m_free.Count > 0 ? m_free.Pop() : new T();
		}

		public void Free(ref T obj)
		{
			if (obj != null && !m_free.Contains(obj))
			{
				m_free.Push(obj);
			}
			obj = null;
		}

		private void Sweep()
		{
			m_free.Clear();
		}
	}
}
