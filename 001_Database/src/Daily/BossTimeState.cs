namespace Daily
{
	/// <summary>
	/// The boss battle info's m_flag. No message or table here gives the numbers: the names in plain order.
	/// </summary>
	public enum BossTimeState
	{
		NEW_BATTLE,
	}
}
