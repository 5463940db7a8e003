/*
 * Decodes an incoming message made of a SignInInfo list followed by a UInt64 value. Create
 * constructs the object and fills both fields through Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_SignIn : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SignIn;
        /// <summary>
        /// Null until Deserialize assigns the list returned by ReadList_SignInInfo.
        /// </summary>
        public List<SignInInfo> m_info_list;
        public UInt64 m_time;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_SignIn msg = new GS2U_SignIn();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SignIn;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // The list comes first on the wire, so the UInt64 is read from wherever the list
            // reader left the stream.
            this.m_info_list = MessageSerializer.ReadList_SignInInfo(reader);
            this.m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
