/*
 * A requirement entry that pairs an item id with an item count, both ushort, written and read in
 * that order. It is the element type of GS2U_OperateAct_Exchange.m_requireList.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;


namespace Network.Messages
{	
	public class OperateActExchangeRequire : SerializeAble
	{
		public ushort m_itemID;
		public ushort m_itemNum;

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemNum);
			return (int)(writer.BaseStream.Position-pos_0);
		}

		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemNum = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
