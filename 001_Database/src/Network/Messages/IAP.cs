/*
 * Defines outgoing requests with little or no data. Two of them have no payload, so their
 * Serialize returns 0 because the stream position never moves. The third writes a single UInt16
 * map id. None of these classes overrides Deserialize.
 */
namespace Network.Messages
{
    public class U2GS_get_action_point_info : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_get_action_point_info;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_get_action_point_info;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_buy_action_point : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_buy_action_point;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_buy_action_point;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_buy_action_count : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_buy_action_count;

        /// <summary>
        /// Copy map id as a UInt16; it is the only field written by any of these three requests.
        /// </summary>
        public ushort m_copyMapID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_buy_action_count;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_copyMapID);

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }
}
