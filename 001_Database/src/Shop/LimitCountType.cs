namespace Shop
{
	/// <summary>
	/// 限购类型枚举
	/// </summary>
	internal enum LimitCountType
	{
		/// <summary>
		/// TypeNone is zero, so a default value means no purchase limit.
		/// </summary>
		TypeNone = 0,//不限购
		TypeRole = 1,//个人限购
		TypeAllServer = 2,//一服限购
		TypeRoleOneDay = 3,//个人每天限购
	}
}
