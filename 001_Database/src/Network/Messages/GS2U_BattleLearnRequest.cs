/*
 * Reads a message pairing a 64-bit m_code with an m_name string; Create allocates the object and
 * hands the reader to Deserialize, which must read the code before the name to match the order on
 * the stream.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_BattleLearnRequest : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_BattleLearnRequest;
        public UInt64 m_code;
        /// <summary>
        /// Starts empty rather than null so the field holds a string even before Deserialize runs.
        /// </summary>
        public string m_name = string.Empty;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BattleLearnRequest obj = new GS2U_BattleLearnRequest();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BattleLearnRequest;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
