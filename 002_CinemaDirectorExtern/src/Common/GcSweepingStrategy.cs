namespace Common
{
	/// <summary>
	/// Tells a cache when to drop what it holds idle: once the runtime has collected garbage of
	/// the given generation since the last sweep it allowed, i.e. when memory got scarce.
	/// </summary>
	public class GcSweepingStrategy
	{
		private int m_generation;
		private int m_lastCollectionCount;

		public GcSweepingStrategy(int generation)
		{
			m_generation = generation;
			m_lastCollectionCount = System.GC.CollectionCount(generation);
		}

		/// <summary>
		/// True once per collection of the generation: the first call after it allows the sweep.
		/// </summary>
		public virtual bool Sweepable()
		{
			int count = System.GC.CollectionCount(m_generation);
			if (count == m_lastCollectionCount)
			{
				return false;
			}
			m_lastCollectionCount = count;
			return true;
		}
	}
}
