/*
 * Defines an empty message that works in both directions. Create builds an instance and runs
 * Deserialize on the given reader. Serialize writes nothing and Deserialize reads nothing, so each
 * returns a position difference of 0.
 */
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class EveryDaySignIn : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_EveryDaySignIn;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            EveryDaySignIn msg = new EveryDaySignIn();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_EveryDaySignIn;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // Both positions are read from the same unchanged stream, so the difference is always
            // 0 however much data came before.
            long startPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
