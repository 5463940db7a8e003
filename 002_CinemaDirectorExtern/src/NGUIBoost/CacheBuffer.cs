/*
 * A growable list of T whose backing array comes from, and goes back to, a shared BufferCache. Add
 * grows the array through AllocateMore, which sizes growth from the largest capacity seen so far.
 * Every resize goes through the Capacity setter, which takes a new item from the cache, copies the
 * live elements and returns the old item. The item's dirty count tracks the highest count written,
 * so the pool knows how much old data each array holds.
 */
using UnityEngine;
using Common;

namespace NGUIBoost
{
	public class CacheBuffer<T> where T : struct
	{
		protected Utils.FixRequireSizeFunc _FixRequireSize;
		protected Utils.HashBucketIdFunc _HashBucketId;
		private MemItem<T> m_buffer;
		private int m_count = 0;

		private int m_maxCapacityInHistroy = 0;
		private int m_reachMaxCapacityTime = 0;
		private BufferCache<T> m_cacheRef;

		public CacheBuffer(BufferCache<T> cache, Utils.FixRequireSizeFunc sizeFixer, Utils.HashBucketIdFunc bucketHasher)
		{
			m_cacheRef = cache;
			// Null delegates fall back to an identity size fixer and a hasher that returns 0,
			// which puts every item of one capacity into a single group.
			_FixRequireSize = sizeFixer ?? (Utils.FixRequireSizeFunc)__FixRequireSize;
			_HashBucketId = bucketHasher ?? (Utils.HashBucketIdFunc)__HashBucketId;
		}

		private static int __FixRequireSize(int size)
		{
			return size;
		}

		private static int __HashBucketId(int dirty, int capacity)
		{
			return 0;
		}

		public T this[int i]
		{
			get { return m_buffer.data[i]; }
			set { m_buffer.data[i] = value; }
		}

		public void Add(T item)
		{
			AllocateMore();
			m_buffer.data[m_count++] = item;
			if (m_count > m_buffer.dirty) {
				m_buffer.dirty = m_count;
			}
		}

		public void Add(ref T item)
		{
			AllocateMore();
			m_buffer.data[m_count++] = item;
			if (m_count > m_buffer.dirty) {
				m_buffer.dirty = m_count;
			}
		}

		public void Clear()
		{
			m_count = 0;
		}

		public void Sweep(bool force = false)
		{
			m_cacheRef.Sweep(force);
		}

		private static T[] _Empty = new T[0];

		public T[] buffer
		{
			get { return m_buffer != null ? m_buffer.data : _Empty; }
		}

		public T[] ToArray()
		{
			if (m_buffer != null)
			{
				Trim();
				return m_buffer != null ? m_buffer.data : _Empty;
			}
			return _Empty;
		}

		public int size { get { return m_count; } }
		/// <summary>
		/// After Capacity is set to 0 the buffer is released but m_count is kept, so size can then
		/// differ from Count.
		/// </summary>
		public int Count { get { return m_buffer != null ? m_count : 0; } }
		public int Capacity
		{
			get { return m_buffer != null ? m_buffer.data.Length : 0; }
			set
			{
				if (value > 0)
				{
					int dirtyCount = m_buffer != null ? m_buffer.dirty : 0;
					MemItem<T> buff = m_cacheRef._Alloc(value, _HashBucketId, _FixRequireSize, true);
					if (m_count > 0)
					{
						try
						{
							System.Array.Copy(m_buffer.data, buff.data, m_count);
						}
						catch (System.Exception)
						{
						}
					}
					m_cacheRef._Free(ref m_buffer, _HashBucketId, true);
					m_buffer = buff;
					// A reused item may arrive with a higher dirty count from earlier use, so the
					// larger of that count and m_count is kept.
					m_buffer.dirty = System.Math.Max(buff.dirty, m_count);
					_UpdateCapacityInHistroy();
				}
				else
				{
					m_cacheRef._Free(ref m_buffer, _HashBucketId, true);
				}
			}
		}

		public void Trim()
		{
			Capacity = m_count;
		}

		private void AllocateMore()
		{
			if (m_buffer == null || m_count >= m_buffer.data.Length)
			{
				if (m_buffer != null)
				{
					int curCapacity = m_count;
					int newCapacity = m_count;
					// Growth shrinks as the count nears the historic maximum. E.g. count 100 with
					// maximum 400 gives ratio 0.25, rate 0.9375 and factor 4 + 1, so 500 is
					// clamped to 400. At or above the maximum, growth falls back to about 25%,
					// e.g. 100 becomes 126.
					if (curCapacity < m_maxCapacityInHistroy)
					{
						float ratio = (float)curCapacity / m_maxCapacityInHistroy;
						float rate = Mathf.Clamp01(1f - ratio * ratio);
						newCapacity = m_count * (((int)(5 * rate)) + 1);
						newCapacity = Mathf.Clamp(newCapacity, m_count, m_maxCapacityInHistroy);
					}
					if (newCapacity <= curCapacity)
					{
						newCapacity = m_count + (m_count >> 2) + 1;
					}
					Capacity = newCapacity;
				}
				else
				{
					m_buffer = m_cacheRef._Alloc(1, _HashBucketId, _FixRequireSize, true);
					m_buffer.Reset();
					_UpdateCapacityInHistroy();
				}
			}
		}

		public void ForEach(System.Action<T> func)
		{
			if (m_buffer != null && func != null)
			{
				// Iterates up to size, so only live elements are visited.
				for (int i = 0; i < m_count; i++)
				{
					func(m_buffer.data[i]);
				}
			}
		}

		private void _UpdateCapacityInHistroy()
		{
			if (m_buffer.data.Length > m_maxCapacityInHistroy)
			{
				m_maxCapacityInHistroy = m_buffer.data.Length;
				m_reachMaxCapacityTime = System.Environment.TickCount;
			}
		}

		public int GetMaxCapacityInHistroy()
		{
			return m_maxCapacityInHistroy;
		}

		public void ReflushMaxCapacityInHistroy()
		{
			// After more than five seconds (TickCount is in milliseconds) at a maximum larger than
			// the current array, the maximum decays by 10%, e.g. 1000 to 900, but never below the
			// current length.
			if ((System.Environment.TickCount - m_reachMaxCapacityTime) > 5 * 1000 && m_buffer != null && m_buffer.data.Length < m_maxCapacityInHistroy)
			{
				int v = m_maxCapacityInHistroy * 900 / 1000;
				if (v < m_buffer.data.Length)
				{
					v = m_buffer.data.Length;
				}
				m_maxCapacityInHistroy = v;
				m_reachMaxCapacityTime = System.Environment.TickCount;
			}
		}
	}
}
