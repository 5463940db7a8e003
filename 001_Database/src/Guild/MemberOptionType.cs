namespace Guild
{
	/// <summary>
	/// What the member panel opens on: the member list or the prayers.
	/// </summary>
	public enum MemberOptionType
	{
		Member,
		Pray,
	}
}
