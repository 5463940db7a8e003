using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 装备选项类型
/// </summary>
public enum SelectType
{
    /// <summary>
    /// 共通选项 生成全部三行属性的选项
    /// </summary>
    All = 0,
    /// <summary>
    /// 继承选项 相同装备继承追加属性
    /// </summary>
    ContainAddAttribute,
    /// <summary>
    /// 其他装备继承 不同装备其余属性自由继承
    /// </summary>
    OtherEquips,

    /// <summary>
    /// 最大计数
    /// </summary>
    Count,
}
