/*
 * Reads a five-field message: two 64-bit codes, then their two name strings, then a one-byte
 * m_result. Create runs Deserialize on a fresh instance, and the read order below is the layout on
 * the stream, so moving any line shifts every later field.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_BattleLearnResult : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_BattleLearnResult;
        public UInt64 m_code;
        public UInt64 m_targetCode;
        public string m_name = string.Empty;
        public string m_targetName = string.Empty;
        public byte m_result;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BattleLearnResult obj = new GS2U_BattleLearnResult();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BattleLearnResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_targetCode = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_targetName = MessageSerializer.Read_String(reader);
            m_result = MessageSerializer.Read_Byte(reader);
            // The count is the position delta, so it covers every byte the two Read_String calls
            // consume, whatever their encoding.
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
