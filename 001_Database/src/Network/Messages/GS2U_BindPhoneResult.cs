/*
 * Decodes an incoming message that holds a single boolean. Create constructs the object, fills it
 * through Deserialize, and then returns it as a BaseMessage.
 */
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_BindPhoneResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BindPhoneResult;
        /// <summary>
        /// A plain bool field, so it stays false until Deserialize assigns it.
        /// </summary>
        public bool m_isSuccess;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BindPhoneResult msg = new GS2U_BindPhoneResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BindPhoneResult;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_isSuccess = MessageSerializer.Read_Boolean(reader);
            // Returns how far the reader moved. For example, if the read starts at position 20 and
            // ends at 21, the result is 1.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
