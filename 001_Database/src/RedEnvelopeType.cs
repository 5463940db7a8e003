public enum RedEnvelopeType
{
    /// <summary>
    /// Values after World follow on from 1, so Friend is 5.
    /// </summary>
    Undefine = 0,//未定义
    World = 1,//世界
    Clique,//帮会
    Marriage,//婚恋
    Map,//地图
    Friend,//好友
}
