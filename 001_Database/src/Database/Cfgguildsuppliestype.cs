namespace Database
{
	/// <summary>
	/// Sources of guild supplies (guildsupplies sourcematerial): RESIDENTPOINT is supply got from a
	/// resident task, whose id is the row's param. No table here gives the number: the first.
	/// </summary>
	public static class Cfgguildsuppliestype
	{
		public const int RESIDENTPOINT = 1;
	}
}
