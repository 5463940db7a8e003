/// <summary>
/// 好友属性增减类型 Friend Add Prop OR Truncate
/// </summary>
public enum FriendAPOT
{
    /// <summary>
    /// Give is 0 and Gain is 1.
    /// </summary>
    EFAPOT_Give = 0,//赠送
    EFAPOT_Gain = 1,//收取
}
