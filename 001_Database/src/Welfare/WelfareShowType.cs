namespace Welfare
{
    ///// 显示类型
    ///// 用于角色面板福利按钮和福利界面左侧标签
    public enum WelfareShowType
    {
        /// <summary>
        /// Values rise with visibility, from 0 not shown to 3 shown with effects.
        /// </summary>
        NoShow = 0x00,	///不显示
        GrayShow = 0x01,	///灰色显示
        ShowNoVfx = 0x02,	///显示无特效
        ShowAndVfx = 0x03,	///显示有特效
    }     
}
