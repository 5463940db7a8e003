/*
 * Decodes a notice from the server that has no data. The message type alone carries the news, so
 * Create gives an object with no fields.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Tells that a new pet battle report is waiting; it carries nothing.
    /// </summary>
    public class GS2U_PvpBattleReportTip : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PvpBattleReportTip;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_PvpBattleReportTip data = new GS2U_PvpBattleReportTip();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_PvpBattleReportTip;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
		// Nothing is read between the two position checks, so the returned size is always 0.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
