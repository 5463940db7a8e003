namespace Welfare
{
    public enum CheckState
    {
        Check = 0,		//可签到状态执行签到操作
        Checked,		//已领取状态
        UnCheck,		//不可领取状态
        /// <summary>
        /// Count is set to 3 explicitly, matching the three states 0 to 2.
        /// </summary>
        Count = 3		//状态共三个
    }
}
