/*
 * An outgoing request without a body: Serialize leaves the stream where it was and reports 0
 * bytes, and the message is identified only through its MessageType.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader


namespace Network.Messages
{
    /// <summary>
    /// 王者争霸战，购买攻击方增益Buff
    /// </summary>
    public class U2GS_KingBattleBuyAttackerBuff : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KingBattleBuyAttackerBuff;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KingBattleBuyAttackerBuff;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long pos_0 = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos_0);
        }
    }
}
