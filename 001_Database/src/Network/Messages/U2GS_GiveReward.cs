/*
 * Builds an outgoing message made of an Int16 type followed by two Int64 values.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_GiveReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GiveReward;
        public Int16 m_type;
        public Int64 m_npcCode;
        public Int64 m_param;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GiveReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // Write order is the type, then m_npcCode, then m_param. The receiver depends on this
            // sequence.
            MessageSerializer.Write_Int16(writer, this.m_type);
            MessageSerializer.Write_Int64(writer, this.m_npcCode);
            MessageSerializer.Write_Int64(writer, this.m_param);
            // Returns the total bytes written by the three calls.
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
