/// <summary>
/// Count must stay last so it equals the number of entries.
/// </summary>
public enum ActionType
{
    UnDefine = 0,
    CheckIn,//每月签到
    LuckyCoin,//许愿池
    PartnerDay,//伴侣日
    PartnerWeek,//情缘悬ave赏周
    DailyRecharge,//充值日
    Daily8Add,//8点活动
    Daily8Del,
    Daily10Add,//10点活动
    Daily10Del,
    DailyActive,//每日活跃
    CrossServerBattleAdd,//战场
    CrossServerBattleDel,
    CrossServerArenaAdd,//竞技场
    CrossServerArenaDel,
    DisorderedWorldAdd,//乱斗之巅活动
    DisorderedWorldDel,
    GuildSnowmanAdd,//堆雪人
    GuildSnowmanDel,
    BikeRaceAdd,//赛车
    BikeRaceDel,
    Daily_2Add,//星级活动1
    Daily_2Del,
    Daily_5Add,//星级活动2
    Daily_5Del,
    AnchorLiveAdd,//主播直播
    AnchorLiveDel,
    UpdateGuildWish,//公会祝福
    DailySuperGift,//超值豪礼
    /// <summary>
    /// Here Count is 29.
    /// </summary>
    Count,
}
