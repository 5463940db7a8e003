namespace Network
{
    public partial class Networker
    {
        /// <summary>
        /// Tells the game (Sig.NetCondition) of each change of the connection's state, on the main
        /// thread, right after onStateChanged.
        /// </summary>
        partial void NetConditionChanged(SocketClient.Status status)
        {
            Game.Sig.NetCondition.emit_NetConditionChanged(status);
        }
    }
}
