using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Spare byte blocks of one size. Sweep runs the sweeper the owner set (which decides when
	/// to trim or clear); TrimExcess keeps half of the spare blocks, Clear drops them all.
	/// </summary>
	public class BlockAllocator
	{
		public delegate void SweepAction();

		public SweepAction sweeper = null;

		private List<byte[]> m_free = new List<byte[]>();

		public void Sweep()
		{
			if (sweeper != null)
			{
				sweeper();
			}
		}

		public void TrimExcess()
		{
			int keep = m_free.Count / 2;
			m_free.RemoveRange(keep, m_free.Count - keep);
			m_free.TrimExcess();
		}

		public void Clear()
		{
			m_free.Clear();
			m_free.TrimExcess();
		}
	}
}
