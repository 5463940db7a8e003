/*
 * Defines the messages exchanged with the login server and the per-line server records it sends.
 * Incoming types (LS2U_, GS2U_, LS2Web_) expose a static Create that allocates the message and
 * fills it through Deserialize. Outgoing types (U2LS_, Web2LS_) only override Serialize.
 * GameServerInfo is the element type of the lists in both LS2U_GameLineServerList and
 * GS2U_ChangeLineResponse. In each method the field order is the wire order, and the returned
 * count is the stream position difference measured around the reads or writes.
 */
namespace Network.Messages
{
	using System.IO;
	
	public class LS2U_LoginResult : BaseMessage
	{
		/// <summary>
		/// Create constructs an empty message and hands the reader to Deserialize, so the reader
		/// must be positioned at the start of this message's body.
		/// </summary>
		public const MessageType ID = MessageType.MSG_LS2U_LoginResult;
        public static BaseMessage Create(BinaryReader s)
		{
			LS2U_LoginResult msg = new LS2U_LoginResult();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_LS2U_LoginResult;
		}

		/// <summary>
		/// Reads a signed result byte, a 64-bit account ID and then two strings. The string fields
		/// keep their string.Empty initializers only until this method replaces them.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_result = MessageSerializer.Read_SByte(reader);
			m_accountID = MessageSerializer.Read_UInt64(reader);
			m_identity = MessageSerializer.Read_String(reader);
			m_msg = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public sbyte m_result;
		public ulong m_accountID;
		public string m_identity = string.Empty;
		public string m_msg = string.Empty;
	}

	public class GameServerInfo : SerializeAble
	{
		/// <summary>
		/// Wire order is line ID, name, IP, port, state, and Deserialize below reads the same
		/// sequence. Both methods must change together or the two sides of a record disagree.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_Int16(writer, m_lineid);
			MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_String(writer, m_ip);
			MessageSerializer.Write_Int16(writer, m_port);
			MessageSerializer.Write_SByte(writer, m_state);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_lineid = MessageSerializer.Read_Int16(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_ip = MessageSerializer.Read_String(reader);
			m_port = MessageSerializer.Read_Int16(reader);
			m_state = MessageSerializer.Read_SByte(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public short m_lineid;
		public string m_name = string.Empty;
		public string m_ip = string.Empty;
		public short m_port;
		public sbyte m_state;
	}

	public class LS2U_GameLineServerList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_LS2U_GameLineServerList;
        public static BaseMessage Create(BinaryReader s)
		{
			LS2U_GameLineServerList msg = new LS2U_GameLineServerList();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_LS2U_GameLineServerList;
		}

		/// <summary>
		/// m_gameServers has no initializer, so it stays null until this call assigns the result of
		/// ReadList_GameServerInfo.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_gameServers = MessageSerializer.ReadList_GameServerInfo(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public System.Collections.Generic.List<GameServerInfo> m_gameServers;
	}

	public class U2LS_RequestGSLine : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2LS_RequestGSLine;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2LS_RequestGSLine;
		}
		
		/// <summary>
		/// Writes no body, so the returned length is always 0 and the message is identified by its
		/// ID alone.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - iStart);
		}
	}

	public class LS2U_LoginQue : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_LS2U_LoginQue;
        public static BaseMessage Create(BinaryReader s)
		{
			LS2U_LoginQue msg = new LS2U_LoginQue();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_LS2U_LoginQue;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_currentNumber = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public ulong m_currentNumber;
	}

	public class GS2U_ChangeLineResponse : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ChangeLineResponse;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ChangeLineResponse msg = new GS2U_ChangeLineResponse();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ChangeLineResponse;
		}

		/// <summary>
		/// Reads the same GameServerInfo list layout as LS2U_GameLineServerList, then one extra
		/// identity string after it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_gameServers = MessageSerializer.ReadList_GameServerInfo(reader);
			m_identity = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
				
		public System.Collections.Generic.List<GameServerInfo> m_gameServers;
		public string m_identity = string.Empty;
	}


	// 普通账号登录
	public class U2LS_Login_Normal : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2LS_Login_Normal;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2LS_Login_Normal;
		}
		
		/// <summary>
		/// Writes nine strings, with the 64-bit m_time between m_platformNickName and m_sign, then
		/// five 32-bit version integers. No field tags are written, so the layout is purely
		/// positional and inserting or reordering a field shifts every later one.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_platformAccount);
			MessageSerializer.Write_String(writer, m_platformName);
			MessageSerializer.Write_String(writer, m_platformNickName);
			MessageSerializer.Write_Int64(writer, m_time);
			MessageSerializer.Write_String(writer, m_sign);
			MessageSerializer.Write_String(writer, m_deviceId);
			MessageSerializer.Write_String(writer, m_imei);
			MessageSerializer.Write_String(writer, m_idfa);
			MessageSerializer.Write_String(writer, m_mac);
			MessageSerializer.Write_String(writer, m_extParam);
			
			MessageSerializer.Write_Int32(writer, m_versionRes);
			MessageSerializer.Write_Int32(writer, m_versionExe);
			MessageSerializer.Write_Int32(writer, m_versionGame);
			MessageSerializer.Write_Int32(writer, m_versionPro);
			MessageSerializer.Write_Int32(writer, m_versionPackageHash);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		/// <summary>
		/// String fields start as string.Empty, so any field a caller leaves unset is still
		/// written, as an empty string.
		/// </summary>
		public string m_platformAccount = string.Empty;
		public string m_platformName = string.Empty;
		public string m_platformNickName = string.Empty;
		public long m_time;
		public string m_sign = string.Empty;
		public string m_deviceId = string.Empty;
		public string m_imei = string.Empty;
		public string m_idfa = string.Empty;
		public string m_mac = string.Empty;
		public string m_extParam = string.Empty;
		public int m_versionRes;
		public int m_versionExe;
		public int m_versionGame;
		public int m_versionPro;  
		public int m_versionPackageHash;
	}


	public class Web2LS_Crypto : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_Web2LS_Crypto;
		public override MessageType GetId()
		{
			return MessageType.MSG_Web2LS_Crypto;
		}
		
		/// <summary>
		/// Sends one string as the entire body. Web2LS_Normal below has the identical layout and
		/// differs only in its message ID.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_bodyJsonStr);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		public string m_bodyJsonStr = string.Empty;
	}

	public class Web2LS_Normal : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_Web2LS_Normal;
		public override MessageType GetId()
		{
			return MessageType.MSG_Web2LS_Normal;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_bodyJsonStr);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		public string m_bodyJsonStr = string.Empty;
	}
	
	
	public class LS2Web_CryptoAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_LS2Web_CryptoAck;
        public static BaseMessage Create(BinaryReader s)
		{
			LS2Web_CryptoAck msg = new LS2Web_CryptoAck();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_LS2Web_CryptoAck;
		}

		/// <summary>
		/// Mirrors Web2LS_Crypto's layout: the body is a single string, and any JSON inside it is
		/// left for the caller to parse.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_bodyJsonStr = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public string m_bodyJsonStr = string.Empty;
	}

	public class LS2Web_NormalAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_LS2Web_NormalAck;
        public static BaseMessage Create(BinaryReader s)
		{
			LS2Web_NormalAck msg = new LS2Web_NormalAck();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_LS2Web_NormalAck;
		}

		/// <summary>
		/// Same one-string body as LS2Web_CryptoAck; only the ID returned by GetId tells the two
		/// apart.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_bodyJsonStr = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public string m_bodyJsonStr = string.Empty;
	}
}
