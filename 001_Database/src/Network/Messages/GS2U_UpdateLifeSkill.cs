/*
 * Decodes an incoming message holding one LifeSkillInfo record, the same record type that the
 * initial life skill list carries.
 */
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_UpdateLifeSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateLifeSkill;
        /// <summary>
        /// Null until Deserialize assigns the record returned by Read_LifeSkillInfo.
        /// </summary>
        public LifeSkillInfo m_info;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_UpdateLifeSkill msg = new GS2U_UpdateLifeSkill();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateLifeSkill;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // This is the only read, so the returned count equals the width of one LifeSkillInfo
            // on the wire.
            this.m_info = MessageSerializer.Read_LifeSkillInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
