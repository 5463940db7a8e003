/// <summary>
/// 兑换类型
/// </summary>
public enum ResExchangeType
{
    /// <summary>
    /// Values 0 to 2.
    /// </summary>
    Undefine = 0,//未定义
    Normal = 1,//一般
    MagicCrystal = 2,//魔晶
}
