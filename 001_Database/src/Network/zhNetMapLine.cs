/*
 * Covers map lines. A request asks for the lines of a map by its 16-bit id. The server answer
 * repeats that map id and carries a list of MapLineInfo records. A separate request asks to enter
 * a line by sending a map id with a 32-bit line id. MapLineInfo both writes and reads itself and
 * is read in bulk by MessageSerializer.ReadList_MapLineInfo. Each method returns the bytes it
 * handled as the change in stream position.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network
{
	namespace Messages
	{
        #region 请求地图线列表
        public class U2GS_RequestMapLineList : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_RequestMapLineList;

            /// <summary>
            /// Defaults to 0, which is sent as it is if the caller leaves it unset.
            /// </summary>
            public UInt16 m_mapID = 0;


            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_RequestMapLineList;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_mapID);

                return (int)(writer.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 地图线信息
        /// <summary>
        /// The fields are line id (UInt32), number (UInt16) and inStates (byte), in that order in
        /// both directions. The line id has the same 32-bit width as m_lineID in
        /// U2GS_RequestEnterMapLine, so a value taken from here can be sent back without narrowing.
        /// </summary>
        public class MapLineInfo : SerializeAble
        {
            public UInt32 m_lineID = 0;
            public UInt16 m_number = 0;
            public byte m_inStates = 0;

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt32(writer, m_lineID);
                MessageSerializer.Write_UInt16(writer, m_number);
                MessageSerializer.Write_Byte(writer, m_inStates);
                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_lineID = MessageSerializer.Read_UInt32(reader);
                m_number = MessageSerializer.Read_UInt16(reader);
                m_inStates = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 地图线列表
        /// <summary>
        /// The map id is read before the list, so the client can tell which map the lines belong
        /// to. m_lineList stays null until Deserialize runs.
        /// </summary>
        public class GS2U_MapLineList : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_MapLineList;

            public UInt16 m_mapID = 0;
            public List<MapLineInfo> m_lineList = null;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_MapLineList ret = new GS2U_MapLineList();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_MapLineList;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_mapID = MessageSerializer.Read_UInt16(reader);
                // The list is read last, so its variable length does not move the map id's
                // position.
                m_lineList = MessageSerializer.ReadList_MapLineInfo(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 请求进入地图线
        /// <summary>
        /// The map id is written before the line id. Both widths and their order must match what
        /// the receiving side reads.
        /// </summary>
        public class U2GS_RequestEnterMapLine : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_RequestEnterMapLine;

            public UInt16 m_mapID = 0;
            public UInt32 m_lineID = 0;


            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_RequestEnterMapLine;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_mapID);
                MessageSerializer.Write_UInt32(writer, m_lineID);

                return (int)(writer.BaseStream.Position - startPos);
            }
        }
        #endregion
    }
}
