using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// A recharge-double setting. No message of this client carries it and nothing reads its
    /// fields, so it has none.
    /// </summary>
    public class RechargeDoubleConf : SerializeAble
    {
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
