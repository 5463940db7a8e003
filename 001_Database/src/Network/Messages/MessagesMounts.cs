/*
 * Defines the mount messages, each as a BaseMessage subclass that pairs a MessageType constant
 * with GetId and a fixed field layout. Client-to-server types (U2GS_) override only Serialize.
 * Server-to-client types (GS2U_) override only Deserialize and add a static Create factory, and
 * MountShapeShift does both. Every field goes through MessageSerializer in a set order, and each
 * method returns how far the stream position moved, so sender and receiver must agree on field
 * order and types.
 */
using System;
using System.IO;

namespace Network.Messages
{
    // CMsgU2GS_OnMount
    public class U2GS_OnMount : BaseMessage
    {
        /// <summary>
        /// ID and GetId must name the same MessageType. The constant lets callers match a type
        /// without an instance, so change both together.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_OnMount;
        public override MessageType GetId() { return MessageType.MSG_U2GS_OnMount; }

        public override int Serialize(BinaryWriter writer)
        {
            // The byte count comes from the change in BaseStream.Position, so the underlying
            // stream must support Position. With no fields this writes nothing and returns 0, and
            // the message is told apart only by its MessageType.
            long write_begin_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgU2GS_OffMount
    public class U2GS_OffMount : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OffMount;
        public override MessageType GetId() { return MessageType.MSG_U2GS_OffMount; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgU2GS_FeedMount
    public class U2GS_FeedMount : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_FeedMount;
        public UInt16 m_feedNum;

        public override MessageType GetId() { return MessageType.MSG_U2GS_FeedMount; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            // m_feedNum is the whole payload, and as a UInt16 it holds 0 to 65535.
            MessageSerializer.Write_UInt16(writer, m_feedNum);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgGS2U_NewMountShape
    public class GS2U_NewMountShape : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NewMountShape;
        public UInt16 m_new_shape_id;

        /// <summary>
        /// Builds an empty message and fills it from the reader's current position, leaving the
        /// reader just past m_new_shape_id. The byte count that Deserialize returns is discarded
        /// here.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NewMountShape msg = new GS2U_NewMountShape();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_NewMountShape; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_new_shape_id = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgMountShapeShift
    public class MountShapeShift : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_MountShapeShift;
        public UInt16 m_new_shape_id;

        public static BaseMessage Create(BinaryReader s)
        {
            MountShapeShift msg = new MountShapeShift();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_MountShapeShift; }

        /// <summary>
        /// Serialize and Deserialize handle the same single UInt16, so a value written here reads
        /// back unchanged by the other method; changing one side alone breaks the round trip.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_new_shape_id);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_new_shape_id = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_MountAck
    public class GS2U_MountAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MountAck;
        public UInt64 m_code;
        public UInt16 m_shape_id;
        public UInt32 m_opreate;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MountAck msg = new GS2U_MountAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_MountAck; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // Fields are read in the order code, shape id, operation, and this must match the
            // sender. For example, if the reader starts at 100 and ends at 114, the method returns
            // 14.
            m_code = MessageSerializer.Read_UInt64(reader);
            m_shape_id = MessageSerializer.Read_UInt16(reader);
            m_opreate = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_NpcMomentMove
    public class GS2U_NpcMomentMove : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NpcMomentMove;
        public UInt64 m_npcCode;
        public UInt32 m_npcID;

        // 瞬时位置
        public float m_tX;
        public float m_tY;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NpcMomentMove msg = new GS2U_NpcMomentMove();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId() { return MessageType.MSG_GS2U_NpcMomentMove; }
        
        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // Reading stops after the two floats, so any bytes that follow stay in the stream for
            // the caller to handle.
            m_npcCode = MessageSerializer.Read_UInt64(reader);
            m_npcID = MessageSerializer.Read_UInt32(reader);
            m_tX = MessageSerializer.Read_Single(reader);
            m_tY = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
        
    }
}
