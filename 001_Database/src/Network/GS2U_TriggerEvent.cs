/*
 * Declares GS2U_TriggerEvent, a message with no body in either direction: Serialize and
 * Deserialize both take the stream position and return the unchanged difference, 0, so Create
 * yields an instance whose only content is its MessageType.
 */
using System.IO;

namespace Network
{
  namespace Messages
  {
    public class GS2U_TriggerEvent : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_TriggerEvent;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_TriggerEvent ret = new GS2U_TriggerEvent();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_TriggerEvent;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        return (int)(reader.BaseStream.Position - oldPos);
      }
    }
  }
}
