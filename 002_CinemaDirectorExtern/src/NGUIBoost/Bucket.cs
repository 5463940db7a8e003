using System.Collections.Generic;

namespace NGUIBoost
{
	/// <summary>
	/// The pooled arrays of one capacity, in groups sorted by key (the stale-data class of their
	/// arrays).
	/// </summary>
	public class Bucket<T> where T : struct
	{
		public static readonly int DataSize = System.Runtime.CompilerServices.Unsafe.SizeOf<T>();

		public class MemItemsGroup
		{
			public int key;
			public List<MemItem<T>> items = new List<MemItem<T>>();

			public MemItemsGroup(int key)
			{
				this.key = key;
			}
		}

		public List<MemItemsGroup> m_groups = new List<MemItemsGroup>();

		/// <summary>
		/// Index of the first group whose key is not less than key; m_groups.Count when none is.
		/// </summary>
		public int LowerBound(int key)
		{
			int low = 0;
			int high = m_groups.Count;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (m_groups[mid].key < key)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			return low;
		}

		/// <summary>
		/// Bytes of the arrays pooled here.
		/// </summary>
		public int GetMemoryUsed()
		{
			int bytes = 0;
			for (int i = 0; i < m_groups.Count; i++)
			{
				List<MemItem<T>> items = m_groups[i].items;
				for (int j = 0; j < items.Count; j++)
				{
					bytes += items[j].data.Length * DataSize;
				}
			}
			return bytes;
		}
	}
}
