// Stand-in for the YIM voice and chat service (the SDK's server side), kept in this process: the
// signed-in users, the rooms and their members, block lists and the voice messages sent (with
// their audio), which it hands to the receivers' clients.
using System;
using System.Collections.Generic;
using System.IO;

namespace YIMEngine
{
    internal static class IMService
    {
        const int SampleRate = 16000;

        static ulong s_lastRequestID;
        static readonly Dictionary<string, IMAPI> s_online = new Dictionary<string, IMAPI>();
        static readonly Dictionary<string, List<string>> s_rooms = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, HashSet<string>> s_blocked = new Dictionary<string, HashSet<string>>();
        static readonly Dictionary<ulong, KeyValuePair<MessageInfoBase, byte[]>> s_messages = new Dictionary<ulong, KeyValuePair<MessageInfoBase, byte[]>>();

        internal static ulong NextRequestID()
        {
            return ++s_lastRequestID;
        }

        internal static void Connect(IMAPI client)
        {
            s_online[client.UserID] = client;
        }

        /// <summary>Leaves every room the user is in, then signs the user out.</summary>
        internal static void Disconnect(IMAPI client)
        {
            foreach (string roomID in new List<string>(s_rooms.Keys))
                Leave(client, roomID);
            s_online.Remove(client.UserID);
        }

        internal static void Join(IMAPI client, string roomID)
        {
            List<string> members;
            if (!s_rooms.TryGetValue(roomID, out members))
            {
                members = new List<string>();
                s_rooms.Add(roomID, members);
            }
            if (members.Contains(client.UserID))
                return;
            foreach (string member in members)
                s_online[member].OnUserJoined(roomID, client.UserID);
            members.Add(client.UserID);
        }

        internal static bool Leave(IMAPI client, string roomID)
        {
            List<string> members;
            if (!s_rooms.TryGetValue(roomID, out members) || !members.Remove(client.UserID))
                return false;
            foreach (string member in members)
                s_online[member].OnUserLeft(roomID, client.UserID);
            if (members.Count == 0)
                s_rooms.Remove(roomID);
            return true;
        }

        internal static void Block(string userID, string otherID, bool block)
        {
            HashSet<string> blocked;
            if (!s_blocked.TryGetValue(userID, out blocked))
            {
                blocked = new HashSet<string>();
                s_blocked.Add(userID, blocked);
            }
            if (block)
                blocked.Add(otherID);
            else
                blocked.Remove(otherID);
        }

        /// <summary>
        /// Keeps the message and hands it to the room's other members, or to the user it is for
        /// when that user is signed in; nobody who blocked the sender gets it. A room message
        /// needs the sender to be in the room.
        /// </summary>
        internal static ErrorCode Send(IMAPI sender, MessageInfoBase message, byte[] audio)
        {
            List<string> receivers = new List<string>();
            if (message.ChatType == ChatType.RoomChat)
            {
                List<string> members;
                if (!s_rooms.TryGetValue(message.ReceiveID, out members) || !members.Contains(sender.UserID))
                    return ErrorCode.NotInRoom;
                receivers.AddRange(members);
                receivers.Remove(sender.UserID);
            }
            else if (s_online.ContainsKey(message.ReceiveID))
            {
                receivers.Add(message.ReceiveID);
            }
            s_messages[message.RequestID] = new KeyValuePair<MessageInfoBase, byte[]>(message, audio);
            foreach (string receiver in receivers)
            {
                HashSet<string> blocked;
                if (s_blocked.TryGetValue(receiver, out blocked) && blocked.Contains(message.SenderID))
                    continue;
                s_online[receiver].OnReceived(message);
            }
            return ErrorCode.Success;
        }

        internal static bool TryGetMessage(ulong requestID, out MessageInfoBase message, out byte[] audio)
        {
            KeyValuePair<MessageInfoBase, byte[]> entry;
            bool found = s_messages.TryGetValue(requestID, out entry);
            message = entry.Key;
            audio = entry.Value;
            return found;
        }

        /// <summary>A 16-bit mono PCM WAV file of the given length, all silence.</summary>
        internal static byte[] SilentWav(float seconds)
        {
            int dataBytes = (int)(Math.Max(0.0f, seconds) * SampleRate) * 2;
            MemoryStream stream = new MemoryStream(44 + dataBytes);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(new char[] { 'R', 'I', 'F', 'F' });
            writer.Write(36 + dataBytes);
            writer.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(SampleRate);
            writer.Write(SampleRate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(new char[] { 'd', 'a', 't', 'a' });
            writer.Write(dataBytes);
            writer.Write(new byte[dataBytes]);
            writer.Flush();
            return stream.ToArray();
        }
    }
}
