using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Network.Messages;

namespace Network
{
    /// <summary>
    /// The client's one connection to the login or game server, and the dispatch of what comes
    /// over it. Callers set m_ip/m_port and call AsyncConnect; one socket at a time, so a new
    /// connect drops the old one.
    /// Sending: SendMessage frames the message (see SocketClient: 4-byte header with the packet
    /// length, 2-byte message number, then the body Serialize writes through MessageSerializer:
    /// little-endian numbers, strings as a UInt16 byte count and UTF-8 bytes, lists as an Int16
    /// count then the items), lets NetPacker encode it, and keeps it until the next Update or
    /// Reflush; SendMessageSync writes it at once.
    /// Receiving: the socket's thread unpacks each packet through NetPacker, builds the message
    /// with MessageFactory and queues it; Update hands the queued messages and connection state
    /// changes, in order, to the handlers registered for their number (else to defaultHandler)
    /// and to onStateChanged, on the main thread. AddSkipFrame pauses that for a number of
    /// Updates, ClearSkipFrame resumes it.
    /// </summary>
    public partial class Networker
    {
        private static Networker ms_instance = null;

        public static Networker Instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new Networker();
                }
                return ms_instance;
            }
        }

        public static Networker sharedInstance
        {
            get { return Instance; }
        }

        public string m_ip = string.Empty;
        public int m_port = 0;
        public string m_lastIP = string.Empty;
        public int m_lastPort = 0;

        public NetMessageDefaultHandler defaultHandler = null;
        public bool logMessageEnable = false;
        public event SocketClient.NetStatusChanged onStateChanged;

        /// <summary>
        /// A received message, or (msg null) a change of the connection's state.
        /// </summary>
        private struct Received
        {
            public BaseMessage msg;
            public SocketClient.Status status;
        }

        private SocketClient m_client = null;
        private NetPacker m_packer = new NetPacker();
        private Dictionary<MessageType, NetMessageHandler> m_handlers = new Dictionary<MessageType, NetMessageHandler>();
        private Queue<Received> m_recvQueue = new Queue<Received>();
        private MemoryStream m_sendBuffer = new MemoryStream();
        private readonly object m_sendLock = new object();
        private HashSet<MessageType> m_tracingMsgs = new HashSet<MessageType>();
        private int m_skipFrame = 0;

        public SocketClient.Status status
        {
            get { return m_client != null ? m_client.status : SocketClient.Status.CLOSE; }
        }

        public bool isConnected
        {
            get { return status == SocketClient.Status.Connected; }
        }

        public IntPtr socketHandle
        {
            get { return m_client != null ? m_client.socketHandle : IntPtr.Zero; }
        }

        public bool Initialize()
        {
            MessageFactory.Initialize();
            m_packer.Initialize();
            return true;
        }

        public void Uninitialize()
        {
            Disconnect(false);
            m_packer.Uninitialize();
            ClearRecvQueue();
        }

        #region connection

        /// <summary>
        /// Connects to m_ip:m_port in the background; status is Connecting until it is Connected
        /// or Disconnected. timeoutMS above 0 gives up after that many milliseconds.
        /// </summary>
        public void AsyncConnect(int timeoutMS = -1)
        {
            Disconnect(false);

            SocketClient client = new SocketClient();
            client.onStateChanged = delegate(SocketClient.Status state)
            {
                OnClientStateChanged(client, state);
            };
            client.onReceived = delegate(MessageData data)
            {
                OnClientReceived(client, data);
            };
            m_client = client;
            client.Connect(m_ip, m_port, timeoutMS);
        }

        /// <summary>
        /// Closes the connection. notify tells that it was lost (status Disconnected, which the
        /// reconnect logic answers) rather than closed on purpose (CLOSE).
        /// </summary>
        public void Disconnect(bool notify = false)
        {
            lock (m_sendLock)
            {
                m_sendBuffer.SetLength(0);
                m_packer.Clear();
            }
            if (m_client != null)
            {
                m_client.Close(notify ? SocketClient.Status.Disconnected : SocketClient.Status.CLOSE);
            }
        }

        private void OnClientStateChanged(SocketClient client, SocketClient.Status state)
        {
            if (client != m_client)
            {
                return;
            }
            Received item = new Received();
            item.status = state;
            lock (m_recvQueue)
            {
                m_recvQueue.Enqueue(item);
            }
        }

        #endregion

        #region send

        /// <summary>
        /// Frames and encodes msg and keeps it for the next Update or Reflush. False when not
        /// connected.
        /// </summary>
        public bool SendMessage(BaseMessage msg)
        {
            if (!isConnected || msg == null)
            {
                return false;
            }
            lock (m_sendLock)
            {
                KeyValuePair<byte[], int> packet = Pack(msg);
                m_sendBuffer.Write(packet.Key, 0, packet.Value);
            }
            return true;
        }

        /// <summary>
        /// Sends msg now, after whatever SendMessage still holds.
        /// </summary>
        public bool SendMessageSync(BaseMessage msg)
        {
            if (!isConnected || msg == null)
            {
                return false;
            }
            lock (m_sendLock)
            {
                KeyValuePair<byte[], int> packet = Pack(msg);
                m_sendBuffer.Write(packet.Key, 0, packet.Value);
                return Flush();
            }
        }

        /// <summary>
        /// Sends what SendMessage holds now instead of at the next Update.
        /// </summary>
        public bool Reflush()
        {
            lock (m_sendLock)
            {
                return Flush();
            }
        }

        private bool Flush()
        {
            if (m_sendBuffer.Length == 0)
            {
                return true;
            }
            bool sent = m_client != null && m_client.Send(m_sendBuffer.GetBuffer(), (int)m_sendBuffer.Length);
            m_sendBuffer.SetLength(0);
            return sent;
        }

        private KeyValuePair<byte[], int> Pack(BaseMessage msg)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            MessageType id = msg.GetId();
            writer.Write((uint)0);
            writer.Write((ushort)id);
            msg.Serialize(writer);
            writer.Flush();

            int len = (int)stream.Length;
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write((uint)len);
            writer.Flush();

            Trace("send", id, len);
            return m_packer.Pack(stream.ToArray(), len);
        }

        #endregion

        #region receive

        private void OnClientReceived(SocketClient client, MessageData data)
        {
            if (client != m_client)
            {
                return;
            }
            data = m_packer.Unpack(data);
            MessageType id = (MessageType)data.id;
            Trace("recv", id, (int)data.dataSize);

            BaseMessage msg;
            using (MemoryStream stream = new MemoryStream(data.data, 0, (int)data.dataSize))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    msg = MessageFactory.Create(id, reader);
                }
            }
            if (msg == null)
            {
                Debug.LogWarning("Networker: no message registered for id " + data.id);
                return;
            }

            Received item = new Received();
            item.msg = msg;
            lock (m_recvQueue)
            {
                m_recvQueue.Enqueue(item);
            }
        }

        /// <summary>
        /// Adds the handler for the message once: a handler already registered for it (the same
        /// method of the same object, as a manager initialized twice registers) is not added again.
        /// </summary>
        public void Register(MessageType id, NetMessageHandler handler)
        {
            NetMessageHandler handlers;
            m_handlers.TryGetValue(id, out handlers);
            if (handlers != null && Array.IndexOf(handlers.GetInvocationList(), handler) >= 0)
            {
                return;
            }
            m_handlers[id] = handlers + handler;
        }

        public void UnRegister(MessageType id, NetMessageHandler handler)
        {
            NetMessageHandler handlers;
            if (m_handlers.TryGetValue(id, out handlers))
            {
                handlers -= handler;
                if (handlers == null)
                {
                    m_handlers.Remove(id);
                }
                else
                {
                    m_handlers[id] = handlers;
                }
            }
        }

        /// <summary>
        /// Sends what SendMessage holds, then hands the queued messages and state changes to
        /// their handlers, unless frames are being skipped.
        /// </summary>
        public void Update(float deltaTime)
        {
            Reflush();

            if (m_skipFrame > 0)
            {
                m_skipFrame--;
                return;
            }

            int count;
            lock (m_recvQueue)
            {
                count = m_recvQueue.Count;
            }
            // A handler may pause the dispatch (AddSkipFrame) or empty the queue; the rest then
            // waits for a later Update.
            for (int i = 0; i < count && m_skipFrame == 0; i++)
            {
                Received item;
                lock (m_recvQueue)
                {
                    if (m_recvQueue.Count == 0)
                    {
                        break;
                    }
                    item = m_recvQueue.Dequeue();
                }

                if (item.msg == null)
                {
                    if (onStateChanged != null)
                    {
                        onStateChanged(item.status);
                    }
                    NetConditionChanged(item.status);
                    continue;
                }

                NetMessageHandler handlers;
                if (m_handlers.TryGetValue(item.msg.GetId(), out handlers))
                {
                    handlers(item.msg);
                }
                else if (defaultHandler == null || !defaultHandler(item.msg))
                {
                    Trace("unhandled", item.msg.GetId(), 0);
                }
            }
        }

        /// <summary>
        /// Passes each state change Update hands out on to the game's signal (see
        /// Networker.NetCondition.cs).
        /// </summary>
        partial void NetConditionChanged(SocketClient.Status status);

        public void AddSkipFrame(int frames)
        {
            m_skipFrame = frames > int.MaxValue - m_skipFrame ? int.MaxValue : m_skipFrame + frames;
        }

        public void ClearSkipFrame()
        {
            m_skipFrame = 0;
        }

        public void ClearRecvQueue()
        {
            lock (m_recvQueue)
            {
                m_recvQueue.Clear();
            }
        }

        #endregion

        #region log

        /// <summary>
        /// Names the messages logged even when logMessageEnable is off: MessageType names (with
        /// or without the MSG_ prefix) or numbers, separated by commas, semicolons or spaces.
        /// </summary>
        public void SetTracingMsgs(string msgs)
        {
            m_tracingMsgs.Clear();
            if (string.IsNullOrEmpty(msgs))
            {
                return;
            }
            foreach (string part in msgs.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part.StartsWith("MSG_") || char.IsDigit(part[0]) ? part : "MSG_" + part;
                MessageType id;
                if (Enum.TryParse<MessageType>(name, out id))
                {
                    m_tracingMsgs.Add(id);
                }
            }
        }

        private void Trace(string what, MessageType id, int size)
        {
            if (logMessageEnable || m_tracingMsgs.Contains(id))
            {
                Debug.Log(string.Format("Networker {0} {1}({2}) {3} bytes", what, id, (int)id, size));
            }
        }

        #endregion
    }
}
