using Common;

namespace NGUIBoost
{
	/// <summary>
	/// A pooled array and how many of its leading elements may hold stale data (dirty).
	/// </summary>
	public class MemItem<T> where T : struct
	{
		public T[] data;
		public int dirty;

		/// <summary>
		/// A fresh array of size elements; its bytes are counted in Utils.TotalAllocated.
		/// </summary>
		public MemItem(int size)
		{
			data = new T[size];
			dirty = 0;
			Utils.TotalAllocated += size * Bucket<T>.DataSize;
		}

		public MemItem(T[] data, int dirty)
		{
			this.data = data;
			this.dirty = dirty;
		}

		/// <summary>
		/// Clears the stale elements, so the array holds no data.
		/// </summary>
		public void Reset()
		{
			Utils.MemSet<T>(data, default(T), 0, dirty);
			dirty = 0;
		}
	}
}
