/*
 * Decodes an incoming message that carries one Int16 value. Create constructs the object and fills
 * it from the reader.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_BreakLifeSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BreakLifeSkill;
        public Int16 m_type;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BreakLifeSkill msg = new GS2U_BreakLifeSkill();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BreakLifeSkill;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // This is the only read, so the value returned below is exactly the width that
            // Read_Int16 consumed.
            this.m_type = MessageSerializer.Read_Int16(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
