// ------------------------------------------------------------------------------
//  <自动生成>
//      此代码版本： 3.0.0
//      生成日期：12/9/2016 11:57:15 PM
//  </自动生成>
// ------------------------------------------------------------------------------
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Network;

namespace Network.Messages
{
    /// <summary>
    /// Defines the records, list types and server message for battle properties, plus a buff
    /// record. BattleProp pairs a byte index with a float, and BuffBaseInfo holds a 64-bit UID and
    /// two 32-bit values. Each record writes and reads its fields in one fixed order and returns
    /// the bytes it moved. GS2U_BattlePropList reads a code, a 16-bit id and then a list of
    /// BattleProp entries through ReadList_BattleProp. Serialize and Deserialize must keep
    /// identical field order, because the wire form carries no field names.
    /// </summary>
    public class BattleProp : SerializeAble
    {
    public byte m_index;
    public float m_value;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_Byte(writer,m_index);
        		MessageSerializer.Write_Single(writer,m_value);
		// The count is the end position minus the start position, so a start of 100 and an end of
		// 105 yields 5.
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_index = MessageSerializer.Read_Byte(reader);
        		m_value = MessageSerializer.Read_Single(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}
}

namespace Network.Messages
{
	/// <summary>
	/// Subclasses List&lt;BattleProp&gt; only to add a capacity constructor and a default one, with
	/// no behavior of its own.
	/// </summary>
	public class BattleProp_List : System.Collections.Generic.List<Network.Messages.BattleProp>
	{
		public BattleProp_List(int capacity):base(capacity){}
		public BattleProp_List(){}
	}
}
namespace Network.Messages
{
    public class BuffBaseInfo : SerializeAble
    {
    public ulong m_buffUID;
    public uint m_buffID;
    public uint m_time;
    /// <summary>
    /// Writes the buff UID, then the buff ID, then the time, and Deserialize reads them in the same
    /// order; reordering one side alone would shift every later field.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_buffUID);
        		MessageSerializer.Write_UInt32(writer,m_buffID);
        		MessageSerializer.Write_UInt32(writer,m_time);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_buffUID = MessageSerializer.Read_UInt64(reader);
        		m_buffID = MessageSerializer.Read_UInt32(reader);
        		m_time = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}
}

namespace Network.Messages
{
	public class BuffBaseInfo_List : System.Collections.Generic.List<Network.Messages.BuffBaseInfo>
	{
		public BuffBaseInfo_List(int capacity):base(capacity){}
		public BuffBaseInfo_List(){}
	}
}
namespace Network.Messages
{
    public class GS2U_BattlePropList : BaseMessage
    {
        /// <summary>
        /// ID must stay equal to the value GetId returns, since both name the same message type.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_BattlePropList;
    public ulong m_code;
    public ushort m_id;
    public BattleProp_List m_battleProp;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_BattlePropList data = new GS2U_BattlePropList();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_BattlePropList;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_code = MessageSerializer.Read_UInt64(reader);
        		m_id = MessageSerializer.Read_UInt16(reader);
        		// The list is read last, after the code and the id, so a sender must write it
        		// after those two fields.
        		m_battleProp = MessageSerializer.ReadList_BattleProp(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
