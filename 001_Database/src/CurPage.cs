using PelnoTra;
using Locale;
using UnityEngine;
using Common.CommonHelper;

/// <summary>
/// ui页面状态
/// </summary>
enum CurPage
{
    /// <summary>
    /// Values rise in the order the pages are shown.
    /// </summary>
    None = 0,
    CG = 1,//入场动画
    Career_Page = 2,//职业选择页面
    DIY_Page = 3,//玩家创建界面
}
