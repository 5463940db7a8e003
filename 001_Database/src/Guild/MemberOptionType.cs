namespace Guild
{
	/// <summary>
	/// What the member panel opens on: the member list or the prayers (the panel's open index).
	/// </summary>
	public enum MemberOptionType
	{
		Member = 1,
		Pray,
	}
}
