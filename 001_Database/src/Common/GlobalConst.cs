namespace Common
{
	/// <summary>
	/// Constants shared by the panels.
	/// </summary>
	public static class GlobalConst
	{
		/// <summary>
		/// The money types a purchase is paid in, as the shop passes them on (WealthType values).
		/// The server's money code is one more: 3, 6 and 10.
		/// </summary>
		public static class RoleUpdateData
		{
			public const byte BaseElemDiamond = (byte)WealthType.Diamond;
			public const byte BaseElemBindDiamond = (byte)WealthType.BindDiamond;
			public const byte BaseElemFrozenCopper = 9;
		}
	}
}
