/*
 * Declares GS2U_TriggerEventResult, built by Create from a reader whose body is one unsigned
 * 16-bit m_eventID, so Deserialize returns the bytes that Read_UInt16 consumed.
 */
using System.IO;

namespace Network
{
  namespace Messages
  {
    public class GS2U_TriggerEventResult : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_TriggerEventResult;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_TriggerEventResult ret = new GS2U_TriggerEventResult();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_TriggerEventResult;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_eventID = MessageSerializer.Read_UInt16(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public ushort m_eventID;
    }
  }
}
