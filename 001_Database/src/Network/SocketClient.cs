using System;
using System.Net.Sockets;
using System.Threading;

namespace Network
{
    /// <summary>
    /// One TCP connection to a server. Connect starts it in the background; once connected a
    /// thread reads packets and hands each to onReceived. A packet is a 4-byte little-endian
    /// header (low 31 bits: length of the whole packet, header included; top bit: the body is
    /// XORed with the session key), a 2-byte message number, then the body. onStateChanged and
    /// onReceived are called on the socket's own threads.
    /// </summary>
    public class SocketClient
    {
        public enum Status
        {
            CLOSE,
            Connecting,
            Connected,
            Disconnected,
        }

        public delegate void NetStatusChanged(Status status);
        public delegate void MessageReceived(MessageData msg);

        public const int HeaderSize = 6;
        private const uint LengthMask = 0x7FFFFFFF;

        public NetStatusChanged onStateChanged;
        public MessageReceived onReceived;

        private Socket m_socket = null;
        private Status m_status = Status.CLOSE;
        private readonly object m_lock = new object();

        public Status status
        {
            get { return m_status; }
        }

        public IntPtr socketHandle
        {
            get
            {
                Socket socket = m_socket;
                return socket != null ? socket.Handle : IntPtr.Zero;
            }
        }

        /// <summary>
        /// Starts connecting to ip:port. With timeoutMS above 0 the attempt is dropped
        /// (Disconnected) when it has not connected by then; otherwise the system's own connect
        /// timeout applies.
        /// </summary>
        public void Connect(string ip, int port, int timeoutMS = -1)
        {
            Socket socket;
            lock (m_lock)
            {
                CloseSocket();
                socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                socket.NoDelay = true;
                m_socket = socket;
            }
            SetStatus(socket, Status.Connecting);

            try
            {
                IAsyncResult ar = socket.BeginConnect(ip, port, OnConnected, socket);
                if (timeoutMS > 0)
                {
                    ThreadPool.RegisterWaitForSingleObject(ar.AsyncWaitHandle, delegate(object state, bool timedOut)
                    {
                        if (timedOut)
                        {
                            Close(socket, Status.Disconnected);
                        }
                    }, null, timeoutMS, true);
                }
            }
            catch (Exception)
            {
                Close(socket, Status.Disconnected);
            }
        }

        private void OnConnected(IAsyncResult ar)
        {
            Socket socket = (Socket)ar.AsyncState;
            try
            {
                socket.EndConnect(ar);
            }
            catch (Exception)
            {
                Close(socket, Status.Disconnected);
                return;
            }

            if (SetStatus(socket, Status.Connected))
            {
                Thread thread = new Thread(delegate() { ReceiveLoop(socket); });
                thread.Name = "Socket Receive";
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void ReceiveLoop(Socket socket)
        {
            byte[] header = new byte[HeaderSize];
            try
            {
                while (ReadFull(socket, header, HeaderSize))
                {
                    int size = (int)(BitConverter.ToUInt32(header, 0) & LengthMask) - HeaderSize;
                    if (size < 0)
                    {
                        break;
                    }

                    MessageData msg = new MessageData();
                    msg.id = BitConverter.ToUInt16(header, 4);
                    msg.data = new byte[size];
                    msg.dataSize = (uint)size;
                    if (!ReadFull(socket, msg.data, size))
                    {
                        break;
                    }

                    MessageReceived received = onReceived;
                    if (received != null)
                    {
                        received(msg);
                    }
                }
            }
            catch (Exception)
            {
            }
            Close(socket, Status.Disconnected);
        }

        private static bool ReadFull(Socket socket, byte[] buffer, int size)
        {
            int offset = 0;
            while (offset < size)
            {
                int n = socket.Receive(buffer, offset, size - offset, SocketFlags.None);
                if (n <= 0)
                {
                    return false;
                }
                offset += n;
            }
            return true;
        }

        /// <summary>
        /// Writes the first len bytes of data. A failed write closes the connection
        /// (Disconnected) and returns false.
        /// </summary>
        public bool Send(byte[] data, int len)
        {
            Socket socket = m_socket;
            if (socket == null || m_status != Status.Connected)
            {
                return false;
            }

            try
            {
                int offset = 0;
                while (offset < len)
                {
                    offset += socket.Send(data, offset, len - offset, SocketFlags.None);
                }
                return true;
            }
            catch (Exception)
            {
                Close(socket, Status.Disconnected);
                return false;
            }
        }

        /// <summary>
        /// Closes the connection. CLOSE means closed on purpose, Disconnected that it was lost.
        /// </summary>
        public void Close(Status status = Status.CLOSE)
        {
            Close(m_socket, status);
        }

        private void Close(Socket socket, Status status)
        {
            if (socket == null)
            {
                return;
            }
            if (SetStatus(socket, status))
            {
                lock (m_lock)
                {
                    if (m_socket == socket)
                    {
                        CloseSocket();
                    }
                }
            }
        }

        private void CloseSocket()
        {
            if (m_socket != null)
            {
                try
                {
                    m_socket.Close();
                }
                catch (Exception)
                {
                }
                m_socket = null;
            }
        }

        /// <summary>
        /// Moves the status of the current socket; an older socket, or a connection already
        /// closed, changes nothing. Returns whether the status moved.
        /// </summary>
        private bool SetStatus(Socket socket, Status status)
        {
            lock (m_lock)
            {
                if (socket != m_socket || m_status == status)
                {
                    return false;
                }
                if (status != Status.Connecting && (m_status == Status.CLOSE || m_status == Status.Disconnected))
                {
                    return false;
                }
                m_status = status;
            }

            NetStatusChanged changed = onStateChanged;
            if (changed != null)
            {
                changed(status);
            }
            return true;
        }
    }
}
