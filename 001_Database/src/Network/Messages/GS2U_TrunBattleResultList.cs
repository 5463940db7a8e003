/*
 * Declares a two-level structure: GS2U_TrunBattleResultList reads a list of TrunBattleResult, and
 * each TrunBattleResult reads its own list of BeAttack records. Deserialize on the message hands
 * off to MessageSerializer.ReadList_TrunBattleResult, and each record's Deserialize reads four
 * scalars before calling ReadList_BeAttack for its nested list. Serialize on the records writes in
 * the same order, using WriteList_BeAttack for the inner list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// Three fields, two bytes m_camp and m_pos and then a signed 32-bit m_hp, written and read in
    /// this order.
    /// </summary>
    public class BeAttack : SerializeAble
    {
        public byte m_camp;
        public byte m_pos;
        /// <summary>
        /// Signed, so negative values survive the round trip, unlike TurnBattleInit.m_hp.
        /// </summary>
        public int m_hp;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_camp);
            MessageSerializer.Write_Byte(writer, m_pos);
            MessageSerializer.Write_Int32(writer, m_hp);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_camp = MessageSerializer.Read_Byte(reader);
            m_pos = MessageSerializer.Read_Byte(reader);
            m_hp = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// Four scalars followed by a nested BeAttack list in m_bl.
    /// </summary>
    public class TrunBattleResult : SerializeAble
    {
        public byte m_camp;
        public byte m_pos;
        /// <summary>
        /// Only 16 bits wide, unlike the 64-bit m_id of TurnBattleInit.
        /// </summary>
        public UInt16 m_id;
        public byte m_turn;
        public List<BeAttack> m_bl;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_camp);
            MessageSerializer.Write_Byte(writer, m_pos);
            MessageSerializer.Write_UInt16(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_turn);
            // The nested list is written last, after m_turn, and Deserialize reads it from the
            // same place.
            MessageSerializer.WriteList_BeAttack(writer, m_bl);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_camp = MessageSerializer.Read_Byte(reader);
            m_pos = MessageSerializer.Read_Byte(reader);
            m_id = MessageSerializer.Read_UInt16(reader);
            m_turn = MessageSerializer.Read_Byte(reader);
            m_bl = MessageSerializer.ReadList_BeAttack(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    public class GS2U_TrunBattleResultList : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_TrunBattleResultList;
        public List<TrunBattleResult> m_rl;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_TrunBattleResultList obj = new GS2U_TrunBattleResultList();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TrunBattleResultList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // Each outer element reads its own inner list, so the returned count grows with both
            // list lengths.
            m_rl = MessageSerializer.ReadList_TrunBattleResult(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
