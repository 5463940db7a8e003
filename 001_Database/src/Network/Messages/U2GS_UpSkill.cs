/*
 * Builds an outgoing message made of two UInt32 values, an ID and a type.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_UpSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UpSkill;
        public UInt32 m_id;
        public UInt32 m_type;
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UpSkill;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // The ID is written before the type, so the receiver must read them in the same order.
            MessageSerializer.Write_UInt32(writer, this.m_id);
            MessageSerializer.Write_UInt32(writer, this.m_type);
            // Returns the total bytes written by both calls.
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
