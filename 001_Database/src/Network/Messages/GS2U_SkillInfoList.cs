/*
 * Decodes an incoming message made of a UInt64 value followed by a list of SkillInfo records.
 * Create constructs the object and fills both fields through Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_SkillInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SkillInfoList;
        public UInt64 m_code;
        /// <summary>
        /// Null until Deserialize assigns the list returned by ReadList_SkillInfo.
        /// </summary>
        public List<SkillInfo> m_skillInfoList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_SkillInfoList msg = new GS2U_SkillInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SkillInfoList;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // The UInt64 value comes first, and the list is read from the position right after it.
            this.m_code = MessageSerializer.Read_UInt64(reader);
            this.m_skillInfoList = MessageSerializer.ReadList_SkillInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
