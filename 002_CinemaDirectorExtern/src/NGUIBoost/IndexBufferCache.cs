/*
 * Specialises BufferCache<int> for index arrays with fixed delegates: sizes are rounded to a
 * multiple of three, and groups are split by dirty fraction.
 */
using UnityEngine;
using Common;

namespace NGUIBoost
{
	public class IndexBufferCache : NGUIBoost.BufferCache<int>
	{
		private Utils.FixRequireSizeFunc _FixRequireSize;
		private Utils.HashBucketIdFunc _HashBucketId;

		public IndexBufferCache()
		{
			_FixRequireSize = (Utils.FixRequireSizeFunc)__FixRequireSize;
			_HashBucketId = (Utils.HashBucketIdFunc)__HashBucketId;
		}

		private static int __FixRequireSize(int size)
		{
			int nTriangleCnt = Utils.RoundTrangleCount(size / 3);
			int fixedSize = ((nTriangleCnt + 1) * 3);
			return fixedSize;
		}

		private static int __HashBucketId(int dirty, int capacity)
		{
			// Splits the dirty fraction into capacity / 96 + 1 bands, e.g. capacity 192 and dirty
			// 100 give 100 * 3 / 192 = 1.
			return (dirty * (capacity / 96 + 1)) / capacity;
		}

		public int[] AllocEx(int size, bool reset, out int dirtyCount)
		{
			return AllocEx(size, _HashBucketId, _FixRequireSize, reset, out dirtyCount);
		}

		public void Free(ref int[] a, bool reset, int dirtyCount = int.MaxValue)
		{
			Free(ref a, _HashBucketId, reset, dirtyCount);
		}
	}
}
