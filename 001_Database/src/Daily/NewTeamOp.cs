namespace Daily
{
	/// <summary>
	/// Team operations the daily panel asks for. No message or table here gives the numbers: the names in plain order.
	/// </summary>
	public enum NewTeamOp
	{
		TEAM_OP_QUIT,
	}
}
