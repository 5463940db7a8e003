/*
 * Pools arrays of T for reuse. Buckets are keyed by array capacity, and each bucket holds groups
 * sorted by a caller-supplied hash of the dirty count, which is the number of leading elements
 * that may still hold old data. Each group is a stack of items. Alloc and AllocEx take items
 * through _Alloc, which creates one only when nothing fits; Free hands arrays back through _Free,
 * which files each under its own length.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Common.Collections.Generic;

namespace NGUIBoost
{
	public class BufferCache<T> where T : struct
	{
		private static System.Action<Bucket<T>> delSumer = new System.Action<Bucket<T>>((Bucket<T> b) => { __sum += b.GetMemoryUsed(); });

		/// <summary>
		/// Buckets are keyed by fixed capacity. The action given to the cache totals data.Length *
		/// DataSize over every item of a bucket and subtracts that total from Utils.TotalAllocated.
		/// </summary>
		private Common.DataCache<int, Bucket<T> > m_bucketCache = new Common.DataCache<int, Bucket<T>>(10000, null, _GcGenerationStrategy.sharedInstance, new System.Action<Bucket<T>>(bucket => {
			int totalBytesCount = 0;
			for (int i = 0; i < bucket.m_groups.Count; i++)
			{
				var group = bucket.m_groups[i];
				var items = group.items;
				if (items != null)
				{
					int count = items.Count;
					for (int j = 0; j < count; j++)
					{
						totalBytesCount += (items[j].data.Length * Bucket<T>.DataSize);
					}
				}
			}
			Utils.TotalAllocated -= totalBytesCount;
		}), null);
		

		public BufferCache()
		{
		}

		// for statistics ...
		public int GetMemoryUsed()
		{
			// __sum is static and so shared by every BufferCache<T> of the same T, which is why it
			// is reset here before the walk.
			__sum = 0;
			m_bucketCache.ForEachValue(delSumer);
			return __sum;
		}

		public string DumpInfo()
		{
			var sb = Common.StringUtils.newStringBuilder;
			m_bucketCache.ForEach(__dumpper, sb);
			sb.AppendFormat("total memory: {0}", StringUtils.FormatMemorySize(GetMemoryUsed()));
			return sb.ToString();
		}

		#region alloc / free for new 

		private static int __sum = 0;
		private static System.Action<int, Bucket<T>, System.Text.StringBuilder> __dumpper = new System.Action<int, Bucket<T>, System.Text.StringBuilder>((key, b, sb) => {
			if (b.m_groups.Count > 0)
			{
				sb.AppendFormat("capacity: {0}, groups: {1}\n", key, b.m_groups.Count);
				for (int i = 0; i < b.m_groups.Count; i++)
				{
					var group = b.m_groups[i];
					if (group.items.Count > 0)
					{
						sb.AppendFormat("  hash: {0}, items: {1}\n", group.key, group.items.Count);
					}
				}
			}
		});

		// 分配不小于size的数据段
		//
		// 策略：分三个阶段
		//  1、查找具有相似脏数据量的组，找到的缓存额外脏数据量应该较少（脏数据越多越需要__init__）
		//  2、查找脏数据量越相近的组（假设脏数据头尾紧凑），避免大量__init__
		//  3、随机查找有空闲项的组
		internal MemItem<T> _Alloc(int size, Utils.HashBucketIdFunc bucketHasher, Utils.FixRequireSizeFunc requireSizeFixer, bool sweep = true)
		{
			// The bucket is looked up by the fixed size, so every request that rounds to the same
			// size shares one bucket.
			int fixedSize = requireSizeFixer(size);
			Bucket<T> bucket = null;
			if (!m_bucketCache.TryGetValue(fixedSize, out bucket, sweep))
			{
				bucket = new Bucket<T>();
				m_bucketCache.Add(fixedSize, bucket);
			}
			List<MemItem<T>> items = null;
			MemItem<T> result = null;
			// The loop body runs once and exists only to give each stage a break target. An
			// exception ends the search and leads to a fresh allocation below.
			while (true)
			{
				try
				{
					// 1、查找具有相似脏数据量的组，找到的缓存额外脏数据量应该较少（脏数据越多越需要__init__）
					int hashCode = bucketHasher(size, fixedSize);
					// The requested size stands in for the dirty count, so a matching group holds
					// items whose old data spans about what the caller will write. LowerBound
					// gives the index where hashCode is or would be inserted.
					int idx = bucket.LowerBound(hashCode);
					if (idx != bucket.m_groups.Count && bucket.m_groups[idx].key == hashCode)
					{
						items = bucket.m_groups[idx].items;
						if (items.Count > 0)
						{
							// Popping from the end reuses the most recently freed item first.
							var item = items[items.Count - 1];
							items.RemoveAt(items.Count - 1);
							result = item;
							break;
						}
					}
					// 2、查找脏数据量越相近的组（假设脏数据头尾紧凑），避免大量__init__
					int idxLess = idx - 1;
					int idxGreater = idx + 1;
					// CompareTo yields only a sign. When both neighbours exist, the lower one
					// (negative) wins. When only one exists, the other stays at int.MaxValue and
					// the existing one wins. When neither exists, both values are equal and this
					// stage is skipped.
					int lessKeyDist = int.MaxValue;
					int greaterKeyDist = int.MaxValue;
					if (idxLess >= 0)
					{
						Bucket<T>.MemItemsGroup memItems = bucket.m_groups[idxLess];
						lessKeyDist = memItems.key.CompareTo(hashCode);
					}
					if (idxGreater < bucket.m_groups.Count)
					{
						Bucket<T>.MemItemsGroup memItems = bucket.m_groups[idxGreater];
						greaterKeyDist = memItems.key.CompareTo(hashCode);
					}
					if (lessKeyDist != greaterKeyDist)
					{
						items = lessKeyDist < greaterKeyDist ? bucket.m_groups[idxLess].items : bucket.m_groups[idxGreater].items;
						if (items.Count > 0)
						{
							var item = items[items.Count - 1];
							items.RemoveAt(items.Count - 1);
							result = item;
							break;
						}
					}
					// 3、随机查找
					var mg = bucket.m_groups;
					if (mg.Count > 0)
					{
						// Starts at a random group and wraps around, e.g. 4 groups with randV 2
						// are visited in the order 2, 3, 0, 1.
						var randV = UnityEngine.Random.Range(0, mg.Count);
						for (int i = 0; i < mg.Count; i++)
						{
							var newIdx = (i + randV) % mg.Count;
							var mits = mg[newIdx].items;
							if (mits.Count > 0) {
								var item = mits[mits.Count - 1];
								mits.RemoveAt(mits.Count - 1);
								result = item;
								break;
							}
						}
					}
				}
				catch (System.Exception)
				{
				}
				break;
			}

			// 分配新的
			if (result == null)
			{
				result = new MemItem<T>(fixedSize);
			}
			return result;
		}
		
		internal void _Free(ref MemItem<T> _item, Utils.HashBucketIdFunc bucketHasher, bool sweep = true)
		{
			if (_item == null)
			{
				return;
			}
			MemItem<T> item = _item;
			_item = null;
			Bucket<T> bucket = null;
			int cap = item.data.Length;
			if (!m_bucketCache.TryGetValue(cap, out bucket, sweep))
			{
				bucket = new Bucket<T>();
				m_bucketCache.Add(cap, bucket);
			}
			List<MemItem<T>> items = null;
			// A new group is inserted at LowerBound, which keeps m_groups sorted by key as the
			// searches in _Alloc require.
			var hashCode = bucketHasher(item.dirty, cap);
			var idx = bucket.LowerBound(hashCode);
			if (idx != bucket.m_groups.Count && bucket.m_groups[idx].key == hashCode)
			{
				items = bucket.m_groups[idx].items;
			}
			else
			{
				var newGroup = new Bucket<T>.MemItemsGroup(hashCode);
				items = newGroup.items;
				bucket.m_groups.Insert(idx, newGroup);
			}
			items.Add(item);
		}

		/// <summary>
		/// 分配不小于size的数据段
		/// </summary>
		public T[] Alloc(int size, Utils.HashBucketIdFunc bucketHasher, Utils.FixRequireSizeFunc requireSizeFixer, bool reset)
		{
			MemItem<T> item = _Alloc(size, bucketHasher, requireSizeFixer, true);
			// Unlike AllocEx, this keeps the item's dirty count as it was even after a reset.
			if (reset)
				Utils.MemSet<T>(item.data, default(T), 0, int.MaxValue);
			return item.data;
		}

		public T[] AllocEx(int size, Utils.HashBucketIdFunc bucketHasher, Utils.FixRequireSizeFunc requireSizeFixer, bool reset, out int dirtyCount)
		{
			MemItem<T> item = _Alloc(size, bucketHasher, requireSizeFixer, true);
			if (reset)
			{
				Utils.MemSet<T>(item.data, default(T), 0, int.MaxValue);
				item.dirty = 0;
			}
			dirtyCount = item.dirty;
			return item.data;
		}
		
		/// <summary>
		/// dirtyCount - 前面有多少个元素的数据实际有意义
		/// </summary>
		public void Free(ref T[] a, Utils.HashBucketIdFunc bucketHasher, bool reset, int dirtyCount = int.MaxValue)
		{
			if (a != null)
			{
				MemItem<T> item = null;
				if (reset)
				{
					Utils.MemSet<T>(a, default(T), 0, int.MaxValue);
					item = new MemItem<T>(a, 0);
				}
				else
				{
					// The dirty count is clamped to the array, e.g. the default int.MaxValue on a
					// 100-element array records 100, and -5 records 0.
					item = new MemItem<T>(a, System.Math.Min(System.Math.Max(0, dirtyCount), a.Length));
				}
				a = null;
				_Free(ref item, bucketHasher, true);
			}
		}

		public void Sweep(bool force = false)
		{
			m_bucketCache.Sweep(force);
		}

		#endregion
	}
}
