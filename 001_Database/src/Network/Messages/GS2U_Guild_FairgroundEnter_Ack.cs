/*
 * Declares Ride and RideRole, two records that can both write and read themselves, and a server
 * reply that reads a guild id followed by one list of each. Every Serialize and Deserialize here
 * saves the stream position on entry and returns the difference at the end, so the caller learns
 * how many bytes the record took.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
	/// <summary>
	/// Ride holds an id, a level and a one-byte state, which are written and read in that same
	/// order.
	/// </summary>
	public class Ride : SerializeAble
	{
		public uint m_id;
		public uint m_level;
		public byte m_state;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_id);
			MessageSerializer.Write_UInt32(writer, m_level);
			MessageSerializer.Write_Byte(writer, m_state);

			// Example: if the writer was at position 10 on entry and at 19 after the three writes,
			// this returns 9.
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;

			m_id = MessageSerializer.Read_UInt32(reader);
			m_level = MessageSerializer.Read_UInt32(reader);
			m_state = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - start);
		}
	};
}
namespace Network.Messages
{
	/// <summary>
	/// RideRole holds two 64-bit ids and then three 32-bit values. Deserialize reads them in the
	/// order Serialize writes them, so changing one side alone misaligns every later field.
	/// </summary>
	public class RideRole : SerializeAble
	{
		public ulong m_roleID;
		public ulong m_guildID;
		public uint m_rideID;
		public uint m_seatID;
		public uint m_time;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_UInt32(writer, m_rideID);
			MessageSerializer.Write_UInt32(writer, m_seatID);
			MessageSerializer.Write_UInt32(writer, m_time);

			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;

			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_rideID = MessageSerializer.Read_UInt32(reader);
			m_seatID = MessageSerializer.Read_UInt32(reader);
			m_time = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - start);
		}
	};
	public class GS2U_Guild_FairgroundEnter_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_FairgroundEnter_Ack;

        public ulong m_guildID;
		public List<Ride> m_listRide;
		public List<RideRole> m_listRole;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_FairgroundEnter_Ack msg = new GS2U_Guild_FairgroundEnter_Ack();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_FairgroundEnter_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // The guild id comes first, then the ride list, then the role list; the lists are read
            // through MessageSerializer helpers typed for Ride and RideRole.
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_listRide = MessageSerializer.ReadList_Ride(reader);
            m_listRole = MessageSerializer.ReadList_RideRole(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
