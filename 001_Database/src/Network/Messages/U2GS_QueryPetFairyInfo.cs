using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Asks for the pet fairy's level and points (answered by GS2U_PetFairyInfo).
    /// </summary>
    public class U2GS_QueryPetFairyInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryPetFairyInfo;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_QueryPetFairyInfo;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
