public enum DisConnState
{
    /// <summary>
    /// 0 is a plain disconnect; the others give the cause.
    /// </summary>
    Disconnected = 0,//Disconnected
    KickedOut_LoginFighting = 1,//LoginFighting
    KickedOut_GM = 2,//被运营 踢
    DisconnInitiative = 3,//主动断线
}
