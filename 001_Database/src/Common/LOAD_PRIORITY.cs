namespace Common
{
	/// <summary>
	/// Load priorities of the scene loader, passed as the loaders' byte priority; a higher value
	/// is loaded first, so scene assets go ahead of Normal (0) loads.
	/// </summary>
	public enum LOAD_PRIORITY
	{
		LP_SCENE = 100,
	}
}
