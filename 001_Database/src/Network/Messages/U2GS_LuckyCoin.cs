/*
 * Defines the lucky-coin and lucky-draw messages. Client requests (U2GS_) only serialize: giving a
 * coin sends a friend ID, while the draw, draw-end and one-key-give requests send an empty body.
 * Server messages (GS2U_) are built by Create, which deserializes the body. GainLuckyCoinInfo is
 * the shared record of time and friend ID, read singly in GS2U_GainLuckyCoin and as a list in
 * GS2U_InitGainLuckyCoinInfo. Each method returns the number of stream bytes it consumed or
 * produced.
 */
namespace Network.Messages
{
	using System.IO;
	
	public class GainLuckyCoinInfo : SerializeAble
	{ 
		/// <summary>
		/// Writes time then friend ID, the same order Deserialize reads. With natural widths a
		/// record is 4 + 8 = 12 bytes. Its m_time is 32-bit, unlike the 64-bit m_time on the
		/// messages that contain it.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_time);
			MessageSerializer.Write_UInt64(writer, m_friendID);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_time = MessageSerializer.Read_UInt32(reader);
			m_friendID = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public uint m_time;
		public ulong m_friendID;
	}
	
	public class U2GS_GiveLuckyCoin : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GiveLuckyCoin;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GiveLuckyCoin;
		}
		
		/// <summary>
		/// The body is only the 64-bit friend ID, so the returned length is whatever Write_UInt64
		/// emits.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_friendID);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		public ulong m_friendID;
	}

	public class GS2U_GiveLuckyCoinResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GiveLuckyCoinResult;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GiveLuckyCoinResult msg = new GS2U_GiveLuckyCoinResult();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GiveLuckyCoinResult;
		}

		/// <summary>
		/// Reads the friend ID before the result byte; it is the same 64-bit friend ID field that
		/// U2GS_GiveLuckyCoin sends.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_friendID = MessageSerializer.Read_UInt64(reader);
			m_result = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public ulong m_friendID;
		public byte m_result; // 赠送结果
	}
	
	public class GS2U_GainLuckyCoin : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GainLuckyCoin;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GainLuckyCoin msg = new GS2U_GainLuckyCoin();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GainLuckyCoin;
		}

		/// <summary>
		/// Reads exactly one GainLuckyCoinInfo, then the count and the next-gain time.
		/// GS2U_InitGainLuckyCoinInfo has the same tail but a list in front.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_gainLuckyCoinInfo = MessageSerializer.Read_GainLuckyCoinInfo(reader);
			m_count = MessageSerializer.Read_Int32(reader);
			m_time = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		/// <summary>
		/// Holds the single record from Read_GainLuckyCoinInfo and is null until Deserialize runs.
		/// </summary>
		public GainLuckyCoinInfo m_gainLuckyCoinInfo;
		public int m_count;
		public ulong m_time; // 下一次获得的时间
	}
	
	public class GS2U_InitGainLuckyCoinInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitGainLuckyCoinInfo;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitGainLuckyCoinInfo msg = new GS2U_InitGainLuckyCoinInfo();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitGainLuckyCoinInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			// m_gainLuckyCoinInfoList has no initializer and is null until this call assigns the
			// list returned by ReadList_GainLuckyCoinInfo.
			m_gainLuckyCoinInfoList = MessageSerializer.ReadList_GainLuckyCoinInfo(reader);
			m_count = MessageSerializer.Read_Int32(reader);
			m_time = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public System.Collections.Generic.List<GainLuckyCoinInfo> m_gainLuckyCoinInfoList;
		public int m_count;
		public ulong m_time; // 下一次获得的时间
	}
	
	public class U2GS_LuckyDraw : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_LuckyDraw;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LuckyDraw;
		}
		
		/// <summary>
		/// No fields are written, so the returned length is 0. U2GS_LuckyDrawEnd and
		/// U2GS_OneKeyGiveLucky below work the same way.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - iStart);
		}
	}

	public class GS2U_LuckyDrawResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_LuckyDrawResult;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LuckyDrawResult msg = new GS2U_LuckyDrawResult();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LuckyDrawResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			// Item ID and count are signed 32-bit here, while the next-gain time is unsigned
			// 64-bit.
			m_itemID = MessageSerializer.Read_Int32(reader);
			m_count = MessageSerializer.Read_Int32(reader);
			m_time = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public int m_itemID; // 道具ID
		public int m_count;  // 数量，目前只有道具1个
		public ulong m_time; // 下一次获得的时间
	}
	
	public class U2GS_LuckyDrawEnd : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_LuckyDrawEnd;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LuckyDrawEnd;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - iStart);
		}
	}
	
	public class U2GS_OneKeyGiveLucky : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_OneKeyGiveLucky;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_OneKeyGiveLucky;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - iStart);
		}
	}
}
