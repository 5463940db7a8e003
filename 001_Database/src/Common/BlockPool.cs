using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// The block allocators, one per block size.
	/// </summary>
	public class BlockPool
	{
		private static BlockPool s_sharedInstance = null;

		public static BlockPool sharedInstance
		{
			get
			{
				if (s_sharedInstance == null)
				{
					s_sharedInstance = new BlockPool();
				}
				return s_sharedInstance;
			}
		}

		private Dictionary<int, BlockAllocator> m_allocators = new Dictionary<int, BlockAllocator>();

		/// <summary>
		/// The allocator for blocks of size bytes, or null when there is none.
		/// </summary>
		public BlockAllocator TryGet(int size)
		{
			BlockAllocator allocator;
			m_allocators.TryGetValue(size, out allocator);
			return allocator;
		}

		public static void MemSet(byte[] array, byte value)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = value;
			}
		}
	}
}
