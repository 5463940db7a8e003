/*
 * Carries one recharge gift row as id, then amount paid. Both methods keep that order, so whatever
 * peer writes or reads these rows must keep it too. Each returns the bytes the stream moved.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// A recharge gift setting: its id and the amount paid that earns it.
    /// </summary>
    public class RechargeDoubleConf : SerializeAble
    {
    public uint m_id;
    /// <summary>
    /// This is an unsigned 32-bit amount, so it is never below zero.
    /// </summary>
    public uint m_payMoney;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt32(writer,m_id);
        		MessageSerializer.Write_UInt32(writer,m_payMoney);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_id = MessageSerializer.Read_UInt32(reader);
        		m_payMoney = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
