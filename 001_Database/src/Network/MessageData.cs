namespace Network
{
    /// <summary>
    /// One packet as it came off the socket: the message number from the header and the body
    /// bytes after it (dataSize of them), before MessageFactory turns them into a message.
    /// </summary>
    public class MessageData
    {
        public ushort id;
        public byte[] data;
        public uint dataSize;
    }
}
