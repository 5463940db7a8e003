/*
 * A bodiless outgoing request: the two Position reads in Serialize bracket no writes, so it
 * returns 0, and GetId matches ID.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader

namespace Network.Messages
{
    /// <summary>
    /// 王者争霸战，购买圣域战升级增益Buff 一键购买
    /// </summary>
    public class U2GS_KingBattleBuyMirrorBuffOneKey : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KingBattleBuyMirrorBuffOneKey;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KingBattleBuyMirrorBuffOneKey;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long pos_0 = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos_0);
        }
    }
}
