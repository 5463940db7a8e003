/*
 * Defines a message that works in both directions and carries a single byte count. Serialize
 * writes it and Deserialize reads it back, so a round trip keeps the value. Create builds an
 * instance and fills it through Deserialize.
 */
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class SevenDaySignIn : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_SevenDaySignIn;
        /// <summary>
        /// A byte, so only values from 0 to 255 can be sent or received.
        /// </summary>
        public byte m_dayCount;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            SevenDaySignIn msg = new SevenDaySignIn();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_SevenDaySignIn;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_dayCount);
            // For example, if the writer starts at position 40 and ends at 41, the method returns
            // 1.
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_dayCount = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
