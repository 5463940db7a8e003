/*
 * An outgoing message with no fields: Serialize writes nothing and returns 0, and GetId returns
 * the same value as the ID constant.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader

namespace Network.Messages
{
    /// <summary>
    /// 赠送玫瑰
    /// </summary>
    public class U2GS_GiveMarrorFlower : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GiveMarrorFlower;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GiveMarrorFlower;
        }
        public override int Serialize(BinaryWriter writer)
        {
            // Any field written between these two Position reads is counted in the return value.
            long pos_0 = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos_0);
        }
    }
}
