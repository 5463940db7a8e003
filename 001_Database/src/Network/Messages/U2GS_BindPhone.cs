/*
 * Builds an outgoing message with four strings and one UInt64. Serialize writes them in a fixed
 * order that the receiving side must read in the same order.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_BindPhone : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BindPhone;
        /// <summary>
        /// All four string fields start as String.Empty, so a field left unset is not passed to
        /// Write_String as null.
        /// </summary>
        public String m_selrifenCilentID = String.Empty;
        public String m_accessToken = String.Empty;
        /// <summary>
        /// Unsigned, so a number written here is never negative.
        /// </summary>
        public UInt64 m_phoneNum;
        public String m_verifyid = String.Empty;
        public String m_content = String.Empty;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BindPhone;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // Write order is the first string, the token, the UInt64 number, and then the two
            // remaining strings.
            MessageSerializer.Write_String(writer, this.m_selrifenCilentID);
            MessageSerializer.Write_String(writer, this.m_accessToken);
            MessageSerializer.Write_UInt64(writer, this.m_phoneNum);
            MessageSerializer.Write_String(writer, this.m_verifyid);
            MessageSerializer.Write_String(writer, this.m_content);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
