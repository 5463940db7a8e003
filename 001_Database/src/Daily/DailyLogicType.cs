namespace Daily
{
	/// <summary>
	/// Daily count kinds (m_dailyType of the daily count list) by the names the daily handlers
	/// use. They share their numbers with TDailyCounter where both name the same count; the others
	/// follow after TDailyCounter.Max.
	/// </summary>
	public enum DailyLogicType
	{
		COPY = TDailyCounter.EnterCopyMap,
		COPY_GROUP = TDailyCounter.EnterCopyMapGroup,
		PRAY = TDailyCounter.GuildPray,
		PUSH = TDailyCounter.PushFriendCount,
		LOTTERY_PARTNER = TDailyCounter.CompanionTask,
		LOTTERY_EQUIP = TDailyCounter.Lottery,
		NEW_YEAR_MISSION = TDailyCounter.HolidayTask,
		RECHARGE = TDailyCounter.Recharge,
		VIP_GIFT_DIAMOND = TDailyCounter.DailySuperGiftAwardCount,
		COPY_BUYTIMES = TDailyCounter.CopyEnterBuyCount,
		COPY_GROUP_BUYTIMES = TDailyCounter.CopyGroupEnterBuyCount,
		FOODS_GET_REFRESH = TDailyCounter.DailyType_EveryDay_Get_PowerNoon,
		FOODS_GET_COLLECTION = TDailyCounter.DailyType_EveryDay_Get_PowerNight,
		COLLECTFONT = TDailyCounter.DailyType_EveryDay_Get_CollectWordsAward,
		ALLCOUNT_SETTLEMENT = TDailyCounter.Max + 1,
		ESCORT_TIME,
		ENTER_RAID,
		BUYBUFFTIMES,
		TOP_RANK_CHEER_REQ,
		LIMITED_SPECIAL_ENEMIES_BUYTIMES,
		ACTIVITY_BOX,
		gotExpValue,
		PROTECT_TREE,
	}
}
