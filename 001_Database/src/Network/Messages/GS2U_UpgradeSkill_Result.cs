/*
 * Decodes an incoming message made of a UInt32 result code followed by one SkillInfo record.
 * Create constructs the object and fills both fields through Deserialize.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_UpgradeSkill_Result : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpgradeSkill_Result;
        public UInt32 m_resultCode;
        /// <summary>
        /// Null until Deserialize assigns the record returned by Read_SkillInfo.
        /// </summary>
        public SkillInfo m_skillinfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_UpgradeSkill_Result msg = new GS2U_UpgradeSkill_Result();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpgradeSkill_Result;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // The code is read first, and the SkillInfo record starts right after it.
            this.m_resultCode = MessageSerializer.Read_UInt32(reader);
            this.m_skillinfo = MessageSerializer.Read_SkillInfo(reader);
            // Returns how far the reader moved across the code and the record.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

}
