/*
 * A bodiless outgoing request: GetId returns the ID constant, and Serialize returns 0 because it
 * writes nothing between its two Position reads.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader

namespace Network.Messages
{
    /// <summary>
    /// 王者争霸战，购买攻击方增益Buff一键购买
    /// </summary>
    public class U2GS_KingBattleBuyAttackerBuffOneKey : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KingBattleBuyAttackerBuffOneKey;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KingBattleBuyAttackerBuffOneKey;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long pos_0 = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos_0);
        }
    }
}
