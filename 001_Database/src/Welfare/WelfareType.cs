namespace Welfare
{
    public enum WelfareType
    {
        Undefine = 0x00, //如果该值用于封包通知 则需要重新获取福利状态
        EveryDay, //每日福利
        SevenDay, //七日福利
        MobileBind, //手机绑定
        FriedsLottery, //好友召回
        MonthCard,
        RechargeDay, //充值福利
        LeavedExp, //离线福利
        ResUpdate, //资源找回
        GrowGift, //成长礼包
        OnlineReward, //在线奖励
        LevelReward, //等级奖励  --------------该共14个枚举，分别对用BenfitState中的14个字段  遍历判断是否激活每日福利角色面板按钮
        SevendayTarget, //七天目标
        GoddessRefindRes, //女神资源找回

        MoneyTree,	///摇钱树
        FoodsGet,		///粮食领取
        VIPCard,		///VIP卡
        GloryPraise,		///荣耀赞助

        Count,
        /// <summary>
        /// OperatorActivity is 100, well past Count, which is 18, so it lies outside the 0 to Count
        /// range.
        /// </summary>
        OperatorActivity = 100  //运营活动
    }
}
