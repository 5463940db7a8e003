using System;

namespace Common.Collections.Generic
{
	/// <summary>
	/// First-in first-out queue on a ring buffer that can also be walked from either end without
	/// allocating: Begin() from the head, RBegin() from the tail.
	/// </summary>
	public class Queue<T>
	{
		private T[] m_items;
		private int m_head = 0;
		private int m_count = 0;

		public Queue() : this(4)
		{
		}

		public Queue(int capacity)
		{
			m_items = new T[capacity > 0 ? capacity : 4];
		}

		public int Count
		{
			get { return m_count; }
		}

		/// <summary>
		/// The element enqueued most recently.
		/// </summary>
		public T Last
		{
			get
			{
				if (m_count == 0)
				{
					throw new InvalidOperationException("Queue empty.");
				}
				return At(m_count - 1);
			}
		}

		public void Enqueue(T item)
		{
			if (m_count == m_items.Length)
			{
				T[] items = new T[m_items.Length * 2];
				for (int i = 0; i < m_count; i++)
				{
					items[i] = At(i);
				}
				m_items = items;
				m_head = 0;
			}
			m_items[(m_head + m_count) % m_items.Length] = item;
			m_count++;
		}

		public T Dequeue()
		{
			if (m_count == 0)
			{
				throw new InvalidOperationException("Queue empty.");
			}
			T item = m_items[m_head];
			m_items[m_head] = default(T);
			m_head = (m_head + 1) % m_items.Length;
			m_count--;
			return item;
		}

		public void Clear()
		{
			Array.Clear(m_items, 0, m_items.Length);
			m_head = 0;
			m_count = 0;
		}

		public Iterator Begin()
		{
			return new Iterator(this, 0);
		}

		public Reversed_Iterator RBegin()
		{
			return new Reversed_Iterator(this, m_count - 1);
		}

		private T At(int index)
		{
			return m_items[(m_head + index) % m_items.Length];
		}

		/// <summary>
		/// Walks from the head to the tail; true while it stands on an element.
		/// </summary>
		public struct Iterator
		{
			private Queue<T> m_queue;
			private int m_index;

			internal Iterator(Queue<T> queue, int index)
			{
				m_queue = queue;
				m_index = index;
			}

			public T Value
			{
				get { return m_queue.At(m_index); }
			}

			public void Next()
			{
				m_index++;
			}

			public static implicit operator bool(Iterator it)
			{
				return it.m_queue != null && it.m_index >= 0 && it.m_index < it.m_queue.m_count;
			}
		}

		/// <summary>
		/// Walks from the tail to the head; true while it stands on an element.
		/// </summary>
		public struct Reversed_Iterator
		{
			private Queue<T> m_queue;
			private int m_index;

			internal Reversed_Iterator(Queue<T> queue, int index)
			{
				m_queue = queue;
				m_index = index;
			}

			public T Value
			{
				get { return m_queue.At(m_index); }
			}

			public void Next()
			{
				m_index--;
			}

			public static implicit operator bool(Reversed_Iterator it)
			{
				return it.m_queue != null && it.m_index >= 0 && it.m_index < it.m_queue.m_count;
			}
		}
	}
}
