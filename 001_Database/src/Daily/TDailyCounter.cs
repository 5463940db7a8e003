/*
 * Daily counter ids spanning Min 1 to Max 116: a dense run from 1 to CrosRewardNum at 43, then
 * sparse groups from 80 upward, leaving several ids in that span without a member.
 */
namespace Daily
{
	public enum TDailyCounter
	{
		/// <summary>
		/// Min aliases EnterCopyMap, so both names mean counter 1.
		/// </summary>
		Min = 1,
		EnterCopyMap = 1,
		EnterCopyMapGroup,
		UseItem,
		ResourceExchange,
		SignIn,
		Everyday,
		GuildGodBlessCount,
		PetTerritoryRobCount,
		FacilitiesFreeTimes,
		LuckyDrawItemNum,
		DailyType_WildBossEveryDayMust,
		GuildDonate,
		BuyItemNumber,
		EnterCopyMap_Vip,
		HDBattleGetHonor,
		GuildPray,
		PushFriendCount,
		TSD_EXPslot,
		CollectItemTimes,
		PhysicalPowerHF,
		MonthCardTimes,
		CompanionTask,
		MonthCard,
		WarriorTrial,
		MallDaily,
		OldRecharge,
		Ladder1v1,
		HornNum,
		LoopTaskNum,
		GainReport,
		AddPraise4Marror,
		PetPvePurc,
		Lottery,
		PetPvpPurc,
		Answer,
		ChatCount,
		MallDailySend,
		BroadCastKv,
		GuildBuff,
		NeverStop,
		HolidayTask,
		LimitSalesBuy,
		CrosRewardNum,
		/// <summary>
		/// Recharge jumps to 80, leaving 44 to 79 unassigned.
		/// </summary>
		Recharge = 80,
		GuildExpeditionEveryDayReward,
		LotteryForTowerID,
		/// <summary>
		/// Explicit 84 leaves 83 without a member.
		/// </summary>
		DailySuperGiftAwardCount = 84,
		GoddessLiveness,
		EnterCopyMap_Friend,
		/// <summary>
		/// Fixed at 90, leaving 87 to 89 unused.
		/// </summary>
		DailyType_WildBossEveryDay = 90,
		ExpmapEffectTime,
		/// <summary>
		/// Restart at 95 leaves 92 to 94 unused after ExpmapEffectTime at 91.
		/// </summary>
		Friend_Action_Point_Give = 95,
		Friend_Action_Point_Gain,
		Action_Piont_Buy_Number,
		/// <summary>
		/// Jumps from 97 to 104, leaving 98 to 103 unused.
		/// </summary>
		DailyType_Date_Link = 104,
		DailyType_SpiritValue,
		CopyEnterBuyCount,
		CopyGroupEnterBuyCount,
		DailyType_Date_PushBox,
		DailyType_Date_PoolParty,
		DailyType_Date_FindTreasure,
		DailyType_Home_PetFarming,
		DailyType_Home_PutPetFarmingTime,
		/// <summary>
		/// Explicit 114 skips 113 after DailyType_Home_PutPetFarmingTime at 112.
		/// </summary>
		DailyType_EveryDay_Get_PowerNoon = 114,
		DailyType_EveryDay_Get_PowerNight,
		DailyType_EveryDay_Get_CollectWordsAward,
		/// <summary>
		/// Max equals the last counter, 116, so it is an inclusive bound rather than one past the
		/// end.
		/// </summary>
		Max = 116
	}
}
