using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common
{
	/// <summary>
	/// System clock readings, the buffer-pool sizing hooks and a few array helpers.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Size actually allocated for a request of size elements.
		/// </summary>
		public delegate int FixRequireSizeFunc(int size);

		/// <summary>
		/// Bucket of a pooled buffer from how many of its elements are in use.
		/// </summary>
		public delegate int HashBucketIdFunc(int dirty, int capacity);

		/// <summary>
		/// Bytes held by the buffer pools, kept up to date by the pools.
		/// </summary>
		public static long TotalAllocated = 0;

		/// <summary>
		/// Milliseconds since the system started (wraps after about 24.9 days).
		/// </summary>
		public static int GetSystemTicksMS()
		{
			return Environment.TickCount;
		}

		public static long GetSystemTicksSec()
		{
			return Environment.TickCount64 / 1000;
		}

		public static string GetFormatedLocalTime()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		/// <summary>
		/// Fills count elements from start with value; the range is cut at the array's end.
		/// </summary>
		public static void MemSet<T>(T[] array, T value, int start, int count)
		{
			if (array == null || start >= array.Length)
			{
				return;
			}
			if (start < 0)
			{
				start = 0;
			}
			int end = count > array.Length - start ? array.Length : start + count;
			for (int i = start; i < end; i++)
			{
				array[i] = value;
			}
		}

		/// <summary>
		/// Rounds a triangle count up to one less than a power of two (0, 1, 3, 7, 15, ...), so
		/// pooled buffers come in a few sizes.
		/// </summary>
		public static int RoundTrangleCount(int count)
		{
			int rounded = 1;
			while (rounded - 1 < count)
			{
				rounded <<= 1;
			}
			return rounded - 1;
		}

		/// <summary>
		/// Runs the given actions (null ones skipped) at the same time and returns when all are
		/// done.
		/// </summary>
		public static void ThreadParallelRun(params Action[] actions)
		{
			List<Action> toRun = new List<Action>();
			for (int i = 0; i < actions.Length; i++)
			{
				if (actions[i] != null)
				{
					toRun.Add(actions[i]);
				}
			}
			Parallel.Invoke(toRun.ToArray());
		}
	}
}
