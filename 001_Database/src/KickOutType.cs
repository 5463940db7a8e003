/// <summary>
/// 被服务器剔下去的原因
/// </summary>
public enum KickOutType
{
    /// <summary>
    /// 0 is the default when no reason is given.
    /// </summary>
    DEFAULT = 0,
    LoginFighting = 1,//另外的玩家连接上
    Normal = 2,//管理员踢下去
    TimeOut = 3,//由于网路心跳超时被踢下去
    ServerClosed = 4,//服务器关闭导致的踢   
    TimeOutLoadChara = 5,  //初始化角色数据超时
}
