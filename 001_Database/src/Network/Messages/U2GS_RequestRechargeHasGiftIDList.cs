using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Asks which recharge gifts exist and which are already taken.
    /// </summary>
    public class U2GS_RequestRechargeHasGiftIDList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestRechargeHasGiftIDList;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestRechargeHasGiftIDList;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
