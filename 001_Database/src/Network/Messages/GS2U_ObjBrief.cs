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
	/// Declares a list type for PosInfo entries and a server-to-client message holding a
	/// signed-byte object type and a list of ObjBrief records. PosInfo_List only adds capacity and
	/// default constructors to List&lt;PosInfo&gt;. The message's Deserialize reads the type first
	/// and then the list, through ReadList_ObjBrief.
	/// </summary>
	public class PosInfo_List : System.Collections.Generic.List<Network.Messages.PosInfo>
	{
		public PosInfo_List(int capacity):base(capacity){}
		public PosInfo_List(){}
	}
}
namespace Network.Messages
{
    public class GS2U_ObjBrief : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ObjBrief;
    public sbyte m_obj_type;
    public List<ObjBrief> m_objs;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_ObjBrief data = new GS2U_ObjBrief();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_ObjBrief;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The object type uses the same signed-byte form as the m_obj_type that
        		// U2GS_RequestObjInfo writes.
        		m_obj_type = MessageSerializer.Read_SByte(reader);
        		m_objs = MessageSerializer.ReadList_ObjBrief(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
