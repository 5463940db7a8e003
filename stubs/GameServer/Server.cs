// Stand-in for the game's servers: the login server and the game server's lines, in one process, on
// 127.0.0.1 (the address and the line ports come from its settings, GameServer.json; the login port is
// the one the platform's server list names). It speaks the client's own protocol: the framing of
// SocketClient and the client's message classes through Codec. Each request goes to the handler that
// a file of Handlers/ registers for its class; requests wait in a queue until Pump, which the start
// (or a test) calls once a frame, so handlers run one at a time on the frame's thread beside the
// client, and may read the client's config tables. Accounts, roles and their state live in World,
// kept in a file under the data folder so that a role outlives a restart.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using Network.Messages;
using UnityEngine;

namespace GameServer
{
    /// <summary>A file of Handlers/ that answers some of the client's requests.</summary>
    public interface IHandlers
    {
        void Register(Server server);
    }

    /// <summary>A game server line as the login server lists it.</summary>
    public sealed class Line
    {
        public short id;
        public string name;
        public int port;
        internal TcpListener listener;
    }

    public sealed class Server : IDisposable
    {
        readonly Dictionary<MessageType, Action<Session, BaseMessage>> m_Handlers = new Dictionary<MessageType, Action<Session, BaseMessage>>();
        readonly ConcurrentQueue<Action> m_Inbox = new ConcurrentQueue<Action>();
        readonly List<Session> m_Sessions = new List<Session>();
        readonly HashSet<MessageType> m_Unhandled = new HashSet<MessageType>();
        readonly List<Action<float>> m_Timers = new List<Action<float>>();
        readonly Dictionary<string, Action<Session, string[]>> m_Gm = new Dictionary<string, Action<Session, string[]>>();
        readonly string m_StatePath;
        TcpListener m_Login;
        volatile bool m_Running;

        /// <summary>The settings file's contents (GameServer.json).</summary>
        public readonly JsonObject settings;
        public readonly World world;
        public readonly List<Line> lines = new List<Line>();
        public string address { get { return settings["address"]?.ToString() ?? "127.0.0.1"; } }
        public int loginPort { get; private set; }

        /// <param name="settingsPath">GameServer.json (default: beside this assembly).</param>
        /// <param name="loginPort">the login server's port (0: any free one).</param>
        /// <param name="statePath">the file that keeps accounts and roles (null: kept in memory only).</param>
        public Server(string settingsPath, int loginPort, string statePath)
        {
            settingsPath = settingsPath ?? Path.Combine(AppContext.BaseDirectory, "GameServer.json");
            settings = JsonNode.Parse(File.ReadAllText(settingsPath)).AsObject();
            this.loginPort = loginPort;
            m_StatePath = statePath;
            world = World.Load(statePath, settings);
            foreach (JsonNode line in settings["lines"].AsArray())
                lines.Add(new Line { id = (short)(int)line["id"], name = line["name"].ToString(), port = (int)line["port"] });
            foreach (Type type in typeof(Server).Assembly.GetTypes())
                if (typeof(IHandlers).IsAssignableFrom(type) && !type.IsInterface)
                    ((IHandlers)Activator.CreateInstance(type)).Register(this);
        }

        /// <summary>Answers requests of class T with the handler (one handler a class).</summary>
        public void On<T>(Action<Session, T> handler) where T : BaseMessage
        {
            MessageType id = (MessageType)typeof(T).GetField("ID").GetValue(null);
            if (m_Handlers.ContainsKey(id)) throw new InvalidOperationException("GameServer: two answers to " + id);
            m_Handlers[id] = (session, msg) => handler(session, (T)msg);
        }

        /// <summary>
        /// Carries out the GM command "&amp;name args..." that the client sends as world chat (GMPanel's
        /// U2GS_ChatInfo); words[0] is the name. A GM command goes to no chat handler.
        /// </summary>
        public void Gm(string name, Action<Session, string[]> command)
        {
            m_Gm[name] = command;
        }

        /// <summary>
        /// Called when a role has entered the world (its first map loaded, GS2U_PlayerBaseInfo sent):
        /// each handler file sends the state its panels read at the start (money, bag, skills, ...).
        /// </summary>
        public event Action<Session> enteredWorld;

        public void EnterWorld(Session session)
        {
            enteredWorld?.Invoke(session);
        }

        /// <summary>Called when a role in the world has loaded another map (U2GS_EnteredMap after an Any_ChangeMap).</summary>
        public event Action<Session> enteredMap;

        public void EnterMap(Session session)
        {
            enteredMap?.Invoke(session);
        }

        /// <summary>Runs the action at every Pump with the seconds since the last one (the server's own clock).</summary>
        public void Every(Action<float> tick)
        {
            m_Timers.Add(tick);
        }

        /// <summary>The connections to the game server's lines that have a role in the world.</summary>
        public IEnumerable<Session> Players
        {
            get
            {
                foreach (Session s in m_Sessions.ToArray())
                    if (s.line != null && s.role != null) yield return s;
            }
        }

        public void Start()
        {
            m_Running = true;
            m_Login = Listen(loginPort, null);
            loginPort = ((IPEndPoint)m_Login.LocalEndpoint).Port;
            foreach (Line line in lines)
            {
                line.listener = Listen(line.port, line);
                line.port = ((IPEndPoint)line.listener.LocalEndpoint).Port;
            }
        }

        TcpListener Listen(int port, Line line)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            new Thread(() =>
            {
                while (m_Running)
                {
                    Socket socket;
                    try { socket = listener.AcceptSocket(); }
                    catch (Exception) { return; }
                    Session session = new Session(this, socket, line);
                    m_Inbox.Enqueue(() => m_Sessions.Add(session));
                    new Thread(() => Receive(session)) { IsBackground = true, Name = "GameServer session" }.Start();
                }
            }) { IsBackground = true, Name = "GameServer listen" }.Start();
            return listener;
        }

        void Receive(Session session)
        {
            byte[] header = new byte[6];
            try
            {
                while (ReadFull(session.socket, header))
                {
                    uint length = BitConverter.ToUInt32(header, 0);
                    MessageType id = (MessageType)BitConverter.ToUInt16(header, 4);
                    byte[] body = new byte[(int)(length & 0x7FFFFFFF) - header.Length];
                    if (!ReadFull(session.socket, body)) break;
                    m_Inbox.Enqueue(() => Handle(session, id, body));
                }
            }
            catch (Exception) { }
            m_Inbox.Enqueue(() => Closed(session));
        }

        static bool ReadFull(Socket socket, byte[] buffer)
        {
            for (int got = 0; got < buffer.Length; )
            {
                int n = socket.Receive(buffer, got, buffer.Length - got, SocketFlags.None);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        void Handle(Session session, MessageType id, byte[] body)
        {
            if (session.closed) return;
            BaseMessage msg;
            using (BinaryReader reader = new BinaryReader(new MemoryStream(body)))
                msg = Codec.Read(id, reader);
            // The chat's text travels as the client's text node, "<t=0>,,text</t>" (ChatNode.GetTransferText).
            U2GS_ChatInfo chat = msg as U2GS_ChatInfo;
            string said = chat != null && chat.m_content != null ? System.Text.RegularExpressions.Regex.Replace(chat.m_content, "^<t=0>,,(.*)</t>$", "$1") : null;
            Action<Session, string[]> gm;
            if (said != null && said.StartsWith("&"))
            {
                string[] words = said.Substring(1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && m_Gm.TryGetValue(words[0], out gm))
                {
                    try { gm(session, words); }
                    catch (Exception e) { Debug.LogError("GameServer: &" + words[0] + " failed: " + e); }
                    world.Save(m_StatePath);
                    return;
                }
                // A command that no handler file carries out is refused as a system chat line.
                session.Send(new GS2U_Chatinfo { m_channel = 6, m_content = "<t=0>,,Unknown GM command: &" + (words.Length > 0 ? words[0] : "") + "</t>" });
                return;
            }
            Action<Session, BaseMessage> handler;
            if (msg == null || !m_Handlers.TryGetValue(id, out handler))
            {
                if (m_Unhandled.Add(id)) Debug.Log("GameServer: no answer to " + id);
                return;
            }
            try
            {
                handler(session, msg);
            }
            catch (Exception e)
            {
                Debug.LogError("GameServer: " + id + " failed: " + e);
            }
            world.Save(m_StatePath);
        }

        void Closed(Session session)
        {
            session.Close();
            m_Sessions.Remove(session);
        }

        /// <summary>Handles what arrived since the last call, then runs the timers.</summary>
        public void Pump(float deltaTime)
        {
            Action action;
            while (m_Inbox.TryDequeue(out action)) action();
            foreach (Action<float> tick in m_Timers.ToArray()) tick(deltaTime);
        }

        /// <summary>Closes every connection to the game server's lines from the server's side, as a dropped server does.</summary>
        public void DropPlayers()
        {
            foreach (Session s in m_Sessions.ToArray())
                if (s.line != null) s.Close();
        }

        public void Stop()
        {
            m_Running = false;
            m_Login?.Stop();
            foreach (Line line in lines) line.listener?.Stop();
            Action action;
            while (m_Inbox.TryDequeue(out action)) action();
            foreach (Session s in m_Sessions.ToArray()) s.Close();
            m_Sessions.Clear();
            world.Save(m_StatePath);
        }

        public void Dispose()
        {
            Stop();
        }
    }

    /// <summary>One client's connection, to the login server (line null) or to a line of the game server.</summary>
    public sealed class Session
    {
        public readonly Server server;
        public readonly Line line;
        internal readonly Socket socket;
        public Account account;
        public Role role;
        /// <summary>The role has entered the world on this connection (its first map is loaded).</summary>
        public bool inWorld;
        public bool closed { get; private set; }

        internal Session(Server server, Socket socket, Line line)
        {
            this.server = server;
            this.socket = socket;
            this.line = line;
        }

        public void Send(BaseMessage msg)
        {
            if (closed) return;
            byte[] packet = Codec.Pack(msg);
            try
            {
                socket.Send(packet);
            }
            catch (Exception)
            {
                Close();
            }
        }

        /// <summary>Closes the connection from the server's side.</summary>
        public void Close()
        {
            if (closed) return;
            closed = true;
            try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            socket.Close();
        }
    }
}
