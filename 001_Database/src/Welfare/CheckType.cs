namespace Welfare
{
    ///// 福利系统的签到类型
    /////  对应  C_WEEKNO_TYPE
    public enum CheckType
    {
        EveryDay = 0x00,		//日签
        SevenDayOne = 0x01,	//七日签到 第一天
        SevenDayTwo = 0x02,	//七日签到 第二天
        SevenDayThree = 0x03,	//七日签到 第三天
        SevenDayFour = 0x04,	//七日签到 第四天
        SevenDayFive = 0x05,	//七日签到 第五天
        SevenDaySix = 0x06,	//七日签到 第六天
        SevenDaySeven = 0x07,	//七日签到 第七天

        MobileBind = 0x08,	//手机绑定
        /// <summary>
        /// Count is 9, one past MobileBind at 0x08; each seven-day value equals its day number.
        /// </summary>
        Count                   //签到种类共有9种
    }         
}
