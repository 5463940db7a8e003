/*
 * Mirror repair messages: the outgoing one sends a single Boolean choosing whether to repair
 * everything, and the incoming one carries the mirror's maximum and current HP, read through
 * Create.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;


/// <summary>
/// 王者争霸战
/// </summary>
namespace Network.Messages
{
    /// <summary>
    /// 圣域血量
    /// </summary>
	public class U2GS_KingBattleRepairMirror : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_KingBattleRepairMirror;
		
		public bool m_isRepairAll;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_KingBattleRepairMirror;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			// This Boolean is the entire outgoing body.
			MessageSerializer.Write_Boolean(writer, m_isRepairAll);
			return (int)(writer.BaseStream.Position-pos_0);
		}
	}
	
	/// <summary>
    /// 圣域血量
    /// </summary>
	public class GS2U_KingBattleRepairMirror : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_KingBattleRepairMirror;
		
		public ulong m_mirrorMaxHp;
		public ulong m_mirrorCurrentHp;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_KingBattleRepairMirror Msg = new GS2U_KingBattleRepairMirror();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_KingBattleRepairMirror;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// The maximum is read before the current value. Both are ulong, so swapping the reads
			// would not fail but would report the two values the other way round.
			m_mirrorMaxHp = MessageSerializer.Read_UInt64(reader);
			m_mirrorCurrentHp = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
