using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Request to create a character with the name, camp, race, sex, head and career chosen in
    /// CreatePlayerPanel. The server answers with GS2U_CreatePlayerResult.
    /// </summary>
    public class U2GS_RequestCreatePlayer : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestCreatePlayer;
    public string m_name = string.Empty;
    public sbyte m_camp;
    public sbyte m_race;
    public sbyte m_sex;
    public int m_head;
    public uint m_career;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestCreatePlayer;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_String(writer,m_name);
        		MessageSerializer.Write_SByte(writer,m_camp);
        		MessageSerializer.Write_SByte(writer,m_race);
        		MessageSerializer.Write_SByte(writer,m_sex);
        		MessageSerializer.Write_Int32(writer,m_head);
        		MessageSerializer.Write_UInt32(writer,m_career);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
