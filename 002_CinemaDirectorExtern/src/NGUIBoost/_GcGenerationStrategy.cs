namespace NGUIBoost
{
	/// <summary>
	/// The sweeping strategy the buffer caches share: idle buffers go after a full collection.
	/// </summary>
	internal class _GcGenerationStrategy : Common.GcSweepingStrategy
	{
		public static readonly _GcGenerationStrategy sharedInstance = new _GcGenerationStrategy();

		private _GcGenerationStrategy() : base(System.GC.MaxGeneration)
		{
		}
	}
}
