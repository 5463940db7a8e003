namespace OperationActivity
{
    /// <summary>
    /// 活动类型
    /// </summary>
    public enum OperationActivityType
    {
        Undefine = 0,
        FirstRecharge = 1,          //极速充值
        GrowthFundActive = 2,       //成长基金可激活
        GrowthFundGet = 3,          //成长基金已激活
        CumulativeRecharge = 4,     //累积充值
        RechargeRebate = 5,         //充值返利
        CashGiftBag = 6,            //礼金礼包
        DailyGift = 7,              //每日特惠
        OnlinePromotion = 8,        //在线优惠
        RechargeMoney = 9,          //充值送钱
        GloryPraise = 10,           //荣耀礼赞
        /// <summary>
        /// Numbering jumps from 10 to 50 and again to 60, so give any new member an explicit value.
        /// </summary>
        VipCard = 50,               //Vip特权卡
        DialDiamond = 60,           //大转盘钻石
        DialBindDiamond = 61,       //大转盘绑钻
        GroupBuy = 62,			//团购活动
    }
}
