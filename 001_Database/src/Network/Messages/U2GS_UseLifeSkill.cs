/*
 * Builds an outgoing message with the same first three fields as U2GS_GiveReward, an Int16 type
 * and two Int64 values, followed by an Int16 count.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_UseLifeSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UseLifeSkill;
        public Int16 m_type;
        public Int64 m_npcCode;
        public Int64 m_param;
        /// <summary>
        /// Written last, after m_param, so it must be decoded after the two Int64 values.
        /// </summary>
        public Int16 m_times;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UseLifeSkill;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int16(writer, this.m_type);
            MessageSerializer.Write_Int64(writer, this.m_npcCode);
            MessageSerializer.Write_Int64(writer, this.m_param);
            MessageSerializer.Write_Int16(writer, this.m_times);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
