/*
 * Decodes a server update holding one Ride, one RideRole and a type byte, reusing the record types
 * declared with the fairground entry reply.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_FairgroundRide_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_FairgroundRide_Sync;

        public Ride m_ride;
		public RideRole m_role;
		public byte m_type;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_FairgroundRide_Sync msg = new GS2U_Guild_FairgroundRide_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_FairgroundRide_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // Ride is read before RideRole, and the type byte is read last; the sender must write
            // them in the same order.
            m_ride = MessageSerializer.Read_Ride(reader);
            m_role = MessageSerializer.Read_RideRole(reader);
            m_type = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
