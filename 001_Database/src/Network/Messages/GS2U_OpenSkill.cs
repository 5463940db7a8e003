/*
 * Decodes an incoming message carrying a skill ID and a level, both UInt32. Create constructs the
 * object and fills both fields from the reader.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_OpenSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenSkill;
        public UInt32 m_skillId;
        public UInt32 m_level;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_OpenSkill msg = new GS2U_OpenSkill();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenSkill;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // The skill ID is read before the level, so the two reads cannot be swapped without
            // swapping the values.
            this.m_skillId = MessageSerializer.Read_UInt32(reader);
            this.m_level = MessageSerializer.Read_UInt32(reader);
            // Returns how far the reader moved across both reads.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

}
