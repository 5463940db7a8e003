/*
 * A CacheBuffer over one lazily created BufferCache<T> shared by all instances of the same T. The
 * constructor replaces the base defaults with a fixer that yields even sizes and a hasher that
 * uses 64-element bands.
 */
using UnityEngine;
using Common;

namespace NGUIBoost
{
	public class VertexBufferCache<T> : CacheBuffer<T> where T : struct
	{
		static private BufferCache<T> _sharedInstance = null;

		public static BufferCache<T> sharedInstance
		{
			get
			{
				if (_sharedInstance == null)
				{
					_sharedInstance = new BufferCache<T>();
				}
				return _sharedInstance;
			}
		}

		public VertexBufferCache()
			: base(sharedInstance, null, null)
		{
			this._FixRequireSize = new Utils.FixRequireSizeFunc(__FixRequireSize);
			this._HashBucketId = new Utils.HashBucketIdFunc(__HashBucketId);
		}

		private int __FixRequireSize(int size)
		{
			int nTriangleCnt = Utils.RoundTrangleCount(size >> 1);
			int fixedSize = ((nTriangleCnt + 1) << 1);
			return fixedSize;
		}

		private int __HashBucketId(int dirty, int capacity)
		{
			// e.g. capacity 128 and dirty 100 give 100 * 3 / 128 = 2.
			return (dirty * (capacity / 64 + 1)) / capacity;
		}
	}
}
