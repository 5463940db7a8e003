namespace Database
{
	/// <summary>
	/// Keys of a price row (a DataTable, keyed from 1): its formula id and its base cost.
	/// </summary>
	public enum TableItemId
	{
		Id = 1,
		Cost,
	}
}
