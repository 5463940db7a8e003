/*
 * Inbound message that Create builds from a reader and Deserialize fills with two ulong IDs, a
 * name string, a sex byte and two uint values, in that order; it has no Serialize.
 */
using System.IO;
using JsonFx.Json;

namespace Network.Messages
{
public class GS2U_LookRPInfo_Marriage : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_LookRPInfo_Marriage;
	public ulong m_roleID;
	public ulong m_id;
	public string m_name = string.Empty;
	public byte m_sex;
	public uint m_weddingDay;
	public uint m_closeness;

    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_LookRPInfo_Marriage msg = new GS2U_LookRPInfo_Marriage();
        msg.Deserialize(s);
        return msg;
    }

	public override MessageType GetId()
	{
		return MessageType.MSG_GS2U_LookRPInfo_Marriage;
	}

	/// <summary>
	/// Returns the bytes consumed as the stream position after minus before, which needs a seekable
	/// base stream.
	/// </summary>
	public override int Deserialize(BinaryReader reader)
	{
		long startPos;
		startPos = reader.BaseStream.Position;
		m_roleID = MessageSerializer.Read_UInt64(reader);
		m_id = MessageSerializer.Read_UInt64(reader);
		m_name = MessageSerializer.Read_String(reader);
		m_sex = MessageSerializer.Read_Byte(reader);
		m_weddingDay = MessageSerializer.Read_UInt32(reader);
		m_closeness = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPos);
	}
}

}
