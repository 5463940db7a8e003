/// <summary>
/// 物品的操作权限
/// </summary>
public enum ItemOperate
{
    /// <summary>
    /// Powers of two so permissions combine as bit flags, e.g. 1 | 8 = 9.
    /// </summary>
    UnDefine = 0,//无
    NoDiscard = 1,//不可丢弃
    NoResolve = 2,//不可分解
    NoStorage = 4,//不可仓库
    NoDeal = 8,   //不可交易
}
