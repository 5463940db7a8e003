namespace Common
{
	/// <summary>
	/// Constants shared by the panels.
	/// </summary>
	public static class GlobalConst
	{
		/// <summary>
		/// The money types a purchase is paid in, as the shop passes them on (WealthType values:
		/// Diamond 2, BindDiamond 5).
		/// The server's money code is one more: 3, 6 and 10.
		/// </summary>
		public static class RoleUpdateData
		{
			public const byte BaseElemDiamond = 2;
			public const byte BaseElemBindDiamond = 5;
			public const byte BaseElemFrozenCopper = 9;
		}
	}
}
