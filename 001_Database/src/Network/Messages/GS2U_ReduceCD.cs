/*
 * Decodes an incoming message carrying a skill ID and a UInt32 cooldown value. Create constructs
 * the object and fills both fields from the reader.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_ReduceCD : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReduceCD;
        public UInt32 m_skillId;
        public UInt32 m_cd;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ReduceCD msg = new GS2U_ReduceCD();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReduceCD;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // The skill ID must be read before the cooldown, because each read starts where the
            // previous one stopped.
            this.m_skillId = MessageSerializer.Read_UInt32(reader);
            this.m_cd = MessageSerializer.Read_UInt32(reader);
            // Returns how far the reader moved across both reads.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
