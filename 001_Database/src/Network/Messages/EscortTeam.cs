/*
 * Defines the escort messages: four outgoing requests, three with no body and one (the rob
 * request) with a single ushort, and two incoming replies that are read through static Create
 * factories. The list reply holds EscortTeam records. These records are not messages themselves
 * but SerializeAble entries produced by MessageSerializer.ReadList_EscortTeam. Every Serialize and
 * Deserialize notes the stream position on entry and returns how far it moved, so a caller learns
 * how many bytes the body used; the empty requests return 0.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;

namespace Network.Messages
{
    public class U2GS_RequestEscortSolo : BaseMessage
    {
        /// <summary>
        /// ID and the value returned by GetId name the same MessageType, so keep them equal if
        /// either is changed.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortSolo;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortSolo;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // Nothing is written between the two Position reads, so the method returns 0 and the
            // request has no body at all.
            long pos_0=writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position-pos_0);
        }
    }

    public class U2GS_RequestEscortTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortTeam;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortTeam;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos_0=writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position-pos_0);
        }
    }

    public class U2GS_RequestEscortRob : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortRob;
        /// <summary>
        /// This is the whole body of the request, and it has the same ushort type as
        /// EscortTeam.m_sequenceNumber in the list reply.
        /// </summary>
        public ushort m_sequenceNumber;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortRob;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos_0=writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_sequenceNumber);
            return (int)(writer.BaseStream.Position-pos_0);
        }
    }

    //响应消息
    public class GS2U_CurEscortType : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CurEscortType;

        public ushort m_escortType;
        
        /// <summary>
        /// Builds an empty instance, fills it from the reader and returns it typed as BaseMessage;
        /// the byte count that Deserialize returns is dropped here.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CurEscortType Msg = new GS2U_CurEscortType();
            Msg.Deserialize(s);
            return Msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CurEscortType;
        }

        public override int Deserialize(BinaryReader reader)
        {
            // The single ushort is the entire body, so the return value is whatever Read_UInt16
            // consumed.
            long pos_0=reader.BaseStream.Position;
            m_escortType = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position-pos_0);
        }
    }

    public class U2GS_RequestEscortList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortList;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos_0=writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position-pos_0);
        }
    }

    //响应消息
    public class EscortTeam : SerializeAble
    {
        public ulong    m_roleID;
        public ushort   m_sequenceNumber;
        public ushort   m_cur_RobNumber;
        public ushort   m_max_RobNumber;
        /// <summary>
        /// Declared last but sent second, right after m_roleID, because the wire order is the one
        /// in Serialize and Deserialize, not the declaration order. It starts as an empty string
        /// rather than null.
        /// </summary>
        public string m_roleName = string.Empty;

        public override int Serialize(BinaryWriter writer)
        {
            // The order must match Deserialize exactly: roleID, roleName, sequenceNumber,
            // cur_RobNumber, max_RobNumber. The three ushorts share a width, so swapping two of
            // them would not fail; the values would just land in the wrong fields.
            long pos_0=writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_UInt16(writer, m_sequenceNumber);
            MessageSerializer.Write_UInt16(writer, m_cur_RobNumber);
            MessageSerializer.Write_UInt16(writer, m_max_RobNumber);
	        return (int)(writer.BaseStream.Position-pos_0);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos_0=reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            m_sequenceNumber = MessageSerializer.Read_UInt16(reader);
            m_cur_RobNumber = MessageSerializer.Read_UInt16(reader);
            m_max_RobNumber = MessageSerializer.Read_UInt16(reader);
	        return (int)(reader.BaseStream.Position-pos_0);
        }
    }
	
	//响应消息
    public class GS2U_ReturnEscortList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReturnEscortList;
        /// <summary>
        /// Null on a new instance because it has no initializer; Create always assigns it through
        /// Deserialize.
        /// </summary>
        public List<EscortTeam> m_etlist;
		
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReturnEscortList Msg = new GS2U_ReturnEscortList();
            Msg.Deserialize(s);
            return Msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReturnEscortList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos_0=reader.BaseStream.Position;
            m_etlist = MessageSerializer.ReadList_EscortTeam(reader);
            return (int)(reader.BaseStream.Position-pos_0);
        }
    }	
}
