/*
 * Declares TurnBattleInit, a five-field record, and GS2U_TrunBattleInitList, a message whose whole
 * payload is one list of those records. Create fills the message through Deserialize, which hands
 * the list read to MessageSerializer.ReadList_TurnBattleInit.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A 64-bit m_id, three single bytes m_type, m_camp and m_pos, then an unsigned 32-bit m_hp;
    /// Serialize and Deserialize both use this order.
    /// </summary>
    public class TurnBattleInit : SerializeAble
    {
        public UInt64 m_id;
        public byte m_type;
        public byte m_camp;
        public byte m_pos;
        /// <summary>
        /// Unsigned here, whereas BeAttack.m_hp in the result list is a signed int.
        /// </summary>
        public UInt32 m_hp;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_Byte(writer, m_camp);
            MessageSerializer.Write_Byte(writer, m_pos);
            MessageSerializer.Write_UInt32(writer, m_hp);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_camp = MessageSerializer.Read_Byte(reader);
            m_pos = MessageSerializer.Read_Byte(reader);
            m_hp = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    public class GS2U_TrunBattleInitList : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_TrunBattleInitList;
        /// <summary>
        /// Null until Deserialize assigns the list from the serializer.
        /// </summary>
        public List<TurnBattleInit> m_il;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_TrunBattleInitList obj = new GS2U_TrunBattleInitList();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TrunBattleInitList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // The entire payload is this list, so the returned count is just the bytes the list
            // read used.
            m_il = MessageSerializer.ReadList_TurnBattleInit(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
