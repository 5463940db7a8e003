/// <summary>
/// 消息类型
/// </summary>
public enum MsgType
{
    /// <summary>
    /// SystemMsgNew is 0.
    /// </summary>
    SystemMsgNew = 0,
    SystemMsg = 1,   //系统消息框
    DeadMsg = 2,    //是否重生消息框
    EnterTranscripeMsg = 3,   //是否进入副本消息框
    TeamInvite = 4,  //组队消息框
    PK = 5,        //PK消息框
    PartnerHelp = 6,   //PartnerHelp消息框
    MountInvite = 7,   //骑乘邀请消息框
    CommonMsg = 8,      //普通通知消息
    SystemPrompt = 9,   //系统提示消息
}
