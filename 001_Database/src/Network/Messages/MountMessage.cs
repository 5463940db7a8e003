/*
 * Defines mount data that is only read here: MountInfo is a four-field nested record,
 * GS2U_LookMountInfo wraps one MountInfo read through MessageSerializer.Read_MountInfo, and
 * GS2U_MountShapeList carries a list of UInt16 values. Both message types are built by a static
 * Create from a BinaryReader. Each method returns the bytes consumed, taken from the stream
 * position.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    //94 坐骑信息
    public class MountInfo : SerializeAble
    {
        /// <summary>
        /// Layout: two bytes, then a UInt32, then a UInt16, read back in the same order. Being a
        /// byte, m_level cannot hold values above 255.
        /// </summary>
        public byte m_level;
        public byte m_state;
        public uint m_curProcess;
        public ushort m_shape_id;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            // The write order must stay in step with Deserialize, because differently sized fields
            // would shift if swapped.
            MessageSerializer.Write_Byte(writer, m_level);
            MessageSerializer.Write_Byte(writer, m_state);
            MessageSerializer.Write_UInt32(writer, m_curProcess);
            MessageSerializer.Write_UInt16(writer, m_shape_id);

            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_level = MessageSerializer.Read_Byte(reader);
            m_state = MessageSerializer.Read_Byte(reader);
            m_curProcess = MessageSerializer.Read_UInt32(reader);
            m_shape_id = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    //94 查看坐骑信息
    public class GS2U_LookMountInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LookMountInfo;
        /// <summary>
        /// Stays null until Deserialize assigns the record read by Read_MountInfo.
        /// </summary>
        public MountInfo m_mountInfo;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LookMountInfo newMsg = new GS2U_LookMountInfo();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_mountInfo = MessageSerializer.Read_MountInfo(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    //94 坐骑外形列表推送
    public class GS2U_MountShapeList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MountShapeList;
        /// <summary>
        /// The list elements are UInt16, the same width as MountInfo.m_shape_id. The list stays
        /// null until Deserialize assigns it.
        /// </summary>
        public List<ushort> m_shape_list;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MountShapeList newMsg = new GS2U_MountShapeList();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_shape_list = MessageSerializer.ReadList_UInt16(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
