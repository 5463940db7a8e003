namespace Guild
{
	/// <summary>
	/// What the member panel opens on (MyGuildMemberPanel.Open's tab index): the member list or
	/// the prayers (wishes).
	/// </summary>
	public static class MemberOptionType
	{
		public const int Member = 1;
		public const int Pray = 2;
	}
}
