/*
 * Exercises the client's table reader and network layer without a running game. One test
 * hand-builds a table blob and loads it into config rows through ByteArray, and another checks
 * message field order by serializing in memory. The other three put a TcpListener on a loopback
 * port chosen by the system and let a background task play the server, while the test thread
 * drives the Networker through Pump. Each socket test initializes the Networker, clears its skip
 * frame, connects, pumps until connected, exchanges packets, then disconnects and stops the
 * listener.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Database;
using Network;
using Network.Messages;
using Xunit;

namespace Client.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Writes a string as its UTF-8 byte count (a 4-byte int) followed by those bytes, so
        /// "Boost" takes 4 + 5 = 9 bytes; the row asserts below show the reader takes strings in
        /// this form.
        /// </summary>
        static void WriteString(BinaryWriter w, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            w.Write(b.Length);
            w.Write(b);
        }

        // A needForSpeedItem section in the layout of the table readers: row count, string pool
        // block, key flag, id length, (id, row offset) pairs, row data block.
        [Fact]
        public void TableBlobReadsThroughByteArrayIntoCfgRows()
        {
            MemoryStream rows = new MemoryStream();
            BinaryWriter rw = new BinaryWriter(rows);
            // First row, at offset 0: logic_group_id 3, icon 17, text "Boost", name "Nitro", in
            // the order the asserts on row 102 (4, 18, "Shield", "Guard") confirm.
            rw.Write(3); rw.Write(17); WriteString(rw, "Boost"); WriteString(rw, "Nitro");
            // Where the second row starts: two ints (8) plus "Boost" (9) plus "Nitro" (9) gives
            // 26, the offset stored for id 102.
            int second = (int)rows.Length;
            rw.Write(4); rw.Write(18); WriteString(rw, "Shield"); WriteString(rw, "Guard");

            MemoryStream blob = new MemoryStream();
            BinaryWriter w = new BinaryWriter(blob);
            // Row count 2, which matches the two (id, offset) pairs written below.
            w.Write(2);
            // The string pool block, written as a single 0.
            w.Write(0);
            // Key flag 1, then an id length of 4, so each id below is a 4-byte int.
            w.Write(1); w.Write(4);
            w.Write(101); w.Write(0);
            w.Write(102); w.Write(second);
            // The row data block is its byte length followed by the bytes, so the offsets above
            // count from the block's first row byte.
            w.Write((int)rows.Length); w.Write(rows.ToArray());

            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, blob.ToArray());
            ByteArray ba = new ByteArray(path);
            // FillBinary is static and non-public, so it is reached by reflection; it fills the
            // table that Get reads from.
            typeof(CfgneedForSpeedItem).GetMethod("FillBinary", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { ba });
            File.Delete(path);

            // Position equal to length shows the reader used every byte of the blob and did not
            // stop short or run past the end.
            Assert.Equal(ba.length, ba.position);
            CfgneedForSpeedItem row = CfgneedForSpeedItem.Get(102);
            Assert.Equal(4, row.logic_group_id);
            Assert.Equal(18, row.icon);
            Assert.Equal("Shield", row.text);
            Assert.Equal("Guard", row.name);
            // Id 103 was never written, so Get gives null rather than some row.
            Assert.Null(CfgneedForSpeedItem.Get(103));
        }

        /// <summary>
        /// A network Read may return fewer bytes than asked for, so this loops until size bytes are
        /// gathered. A return of 0 means the peer closed, and it is thrown so the server task fails
        /// instead of returning partial data.
        /// </summary>
        static byte[] ReadFull(Stream stream, int size)
        {
            byte[] data = new byte[size];
            for (int got = 0; got < size; )
            {
                int n = stream.Read(data, got, size - got);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                got += n;
            }
            return data;
        }

        /// <summary>
        /// Runs the Networker on the calling thread with Update(0.02f) every 5 ms until done is
        /// true or 5 seconds pass. The final assert makes a timeout fail the test instead of
        /// letting it hang.
        /// </summary>
        static void Pump(Networker net, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                net.Update(0.02f);
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        // A quiz answer goes out in its fields' declared order (question, right, answer text,
        // voice flag), and a partner invitation is read in its own (companion ID, then name), as
        // every other message is.
        [Fact]
        public void AnswerAndInvitationKeepTheirDeclaredFieldOrder()
        {
            MemoryStream answer = new MemoryStream();
            U2GS_PlayerAnswer sent = new U2GS_PlayerAnswer();
            sent.m_questionID = 2;
            sent.m_isright = false;
            sent.m_answers = "gold";
            sent.m_isVoice = true;
            sent.Serialize(new BinaryWriter(answer));
            BinaryReader r = new BinaryReader(new MemoryStream(answer.ToArray()));
            // Reads back in the order sent (2 as a uint32, false, "gold", true); if two fields
            // were swapped, these reads would fail.
            Assert.Equal(2u, MessageSerializer.Read_UInt32(r));
            Assert.False(MessageSerializer.Read_Boolean(r));
            Assert.Equal("gold", MessageSerializer.Read_String(r));
            Assert.True(MessageSerializer.Read_Boolean(r));

            MemoryStream invite = new MemoryStream();
            BinaryWriter w = new BinaryWriter(invite);
            MessageSerializer.Write_UInt64(w, 1170UL);
            MessageSerializer.Write_String(w, "Aria");
            // The bytes are hand-written as the ID and then the name, so Create must read them in
            // that order.
            GS2U_RecvInviteFriend got = (GS2U_RecvInviteFriend)GS2U_RecvInviteFriend.Create(new BinaryReader(new MemoryStream(invite.ToArray())));
            Assert.Equal(1170UL, got.m_companionID);
            Assert.Equal("Aria", got.m_name);
        }

        // The login request signs the platform token, its time and the device ID: the MD5
        // hash's bytes as hex text, which a login server can compare with its own.
        [Fact]
        public void LoginRequestIsSignedWithTheHashInHex()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            U2LS_Login_Normal got = null;
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    // The 6-byte header is a 4-byte total length that counts the header, then a
                    // 2-byte message id. A total of 40 leaves a 34-byte body.
                    byte[] header = ReadFull(stream, 6);
                    byte[] body = ReadFull(stream, (int)BitConverter.ToUInt32(header, 0) - 6);
                    // The body is decoded by the id on the wire, as the game server would decode
                    // it, so the test checks the request as received.
                    got = (U2LS_Login_Normal)GameServer.Codec.Read((MessageType)BitConverter.ToUInt16(header, 4), new BinaryReader(new MemoryStream(body)));
                }
            });

            Networker net = Networker.Instance;
            net.Initialize();
            // The one Networker may still be paused by the client the Play tests ran.
            net.ClearSkipFrame();
            net.m_ip = "127.0.0.1";
            net.m_port = port;
            net.AsyncConnect(5000);
            Pump(net, () => net.isConnected);
            // (Run without the Play tests, no start has read the local version file.)
            LocalVersion version = Common.Singleton<LocalVersion>.Instance;
            // Both version strings are set only when the app version is null.
            if (version.appVersion == null) version.appVersion = version.resVersion = "1.0.0";
            // Sends U2LS_Login_Normal over the connected Networker; the server task captures it in
            // got.
            new LoginFuncMobile().PlatformLogin();
            Pump(net, () => got != null);
            Common.Singleton<LoginLogic>.Instance.UnIntiPlatformLoginPanelInvolveFuncs();
            net.Disconnect();
            server.Wait(5000);
            listener.Stop();

            // Rebuilds the signed text from the platform token plus the time and device ID that
            // the request itself carried.
            string signed = Common.Singleton<LoginLogic>.Instance.platformUserInfo.m_token + got.m_time + got.m_deviceId;
            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.Default.GetBytes(signed));
            // BitConverter.ToString gives uppercase bytes with dashes ("AB-CD-…"). Removing the
            // dashes and lowercasing gives the 32 hex characters of the 16-byte MD5, which must
            // equal m_sign.
            Assert.Equal(BitConverter.ToString(hash).Replace("-", "").ToLower(), got.m_sign);
        }

        // The listener reads one packet (4-byte length with the header counted, 2-byte id, body)
        // and sends it back unchanged; the message comes back through MessageFactory to the
        // handler bound with NetMessageReg.
        [Fact]
        public void MessageGoesOverSocketAndBackToItsHandler()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            ushort idOnWire = 0;
            Task echo = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] header = ReadFull(stream, 6);
                    // The id is kept as it arrived so the test can check the message type sent on
                    // the wire.
                    idOnWire = BitConverter.ToUInt16(header, 4);
                    byte[] body = ReadFull(stream, (int)BitConverter.ToUInt32(header, 0) - 6);
                    // The header and body are written back unchanged, so the client receives its
                    // own message as an incoming one.
                    stream.Write(header, 0, header.Length);
                    stream.Write(body, 0, body.Length);
                }
            });

            Networker net = Networker.Instance;
            net.Initialize();
            // The one Networker may still be paused by the client the Play tests ran.
            net.ClearSkipFrame();
            U2GS2U_CopyMapScheduleShow2 got = null;
            // Binds the handler for this message type; it is disposed before the disconnect so the
            // binding lasts only for this test.
            NetMessageReg reg = new NetMessageReg(NetMessageReg.Bind<U2GS2U_CopyMapScheduleShow2>(msg => got = msg));
            net.m_ip = "127.0.0.1";
            net.m_port = port;
            net.AsyncConnect(5000);
            Pump(net, () => net.isConnected);

            U2GS2U_CopyMapScheduleShow2 sent = new U2GS2U_CopyMapScheduleShow2();
            sent.m_mapID = 1201;
            sent.m_show2ID = 7;
            // Each byte of this value differs, so a byte-order mistake in the 64-bit field would
            // show up in the assert.
            sent.m_groupID = 0x1122334455667788UL;
            sent.m_scheduleID = 90001;
            sent.m_isInit = true;
            Assert.True(net.SendMessage(sent));
            Pump(net, () => got != null);

            reg.Dispose();
            net.Disconnect();
            echo.Wait(5000);
            listener.Stop();
            Assert.Equal((ushort)MessageType.MSG_U2GS2U_CopyMapScheduleShow2, idOnWire);
            // NotSame shows that got was decoded from bytes, not the object passed to SendMessage.
            Assert.NotSame(sent, got);
            Assert.Equal(1201, got.m_mapID);
            Assert.Equal(7, got.m_show2ID);
            Assert.Equal(0x1122334455667788UL, got.m_groupID);
            Assert.Equal(90001u, got.m_scheduleID);
            Assert.True(got.m_isInit);
        }

        // Once the server sends GS2U_SessionKey the client answers U2GS_SessionKeyAck in plain,
        // then marks its packets with the header's top bit and XORs everything after the header
        // with the key.
        [Fact]
        public void SessionKeyIsAnsweredAndThenEncodesWhatIsSent()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            byte[] key = Encoding.UTF8.GetBytes("k3y");
            BinaryReader ack = null;
            uint secondHeader = 0;
            byte[] second = null;
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    MemoryStream packet = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(packet);
                    // A total length of 11 is 4 + 2 for the header, leaving 5 bytes for the key
                    // string "k3y".
                    w.Write((uint)11);
                    w.Write((ushort)MessageType.MSG_GS2U_SessionKey);
                    MessageSerializer.Write_String(w, "k3y");
                    stream.Write(packet.ToArray(), 0, (int)packet.Length);

                    // Only the 4-byte length is read here, so the message id stays at the front of
                    // the rest. That is why ack starts with ReadUInt16, and why the XOR below also
                    // covers the id.
                    byte[] header = ReadFull(stream, 4);
                    ack = new BinaryReader(new MemoryStream(ReadFull(stream, (int)BitConverter.ToUInt32(header, 0) - 4)));
                    header = ReadFull(stream, 4);
                    secondHeader = BitConverter.ToUInt32(header, 0);
                    // The top bit marks the packet as encoded, so it is masked off before the
                    // length is used.
                    second = ReadFull(stream, (int)(secondHeader & 0x7FFFFFFF) - 4);
                }
            });

            Networker net = Networker.Instance;
            net.Initialize();
            // The one Networker may still be paused by the client the Play tests ran.
            net.ClearSkipFrame();
            net.m_ip = "127.0.0.1";
            net.m_port = port;
            net.AsyncConnect(5000);
            Pump(net, () => net.isConnected);
            // Waits for the ack before sending the heartbeat, so the heartbeat goes out after the
            // key is in use.
            Pump(net, () => ack != null);
            U2GS_HeartBeatReal beat = new U2GS_HeartBeatReal();
            beat.m_time = 4242;
            Assert.True(net.SendMessageSync(beat));
            Assert.True(server.Wait(5000));
            net.Disconnect();
            listener.Stop();

            Assert.Equal((ushort)MessageType.MSG_U2GS_SessionKeyAck, ack.ReadUInt16());
            Assert.Equal("k3y", MessageSerializer.Read_String(ack));
            // After the key, the ack carries an empty string.
            Assert.Equal("", MessageSerializer.Read_String(ack));
            Assert.Equal(0x80000000u, secondHeader & 0x80000000u);
            // XOR with the key repeating every 3 bytes: byte i uses key[i % 3], and applying it
            // again restores the plain id and body.
            for (int i = 0; i < second.Length; i++)
            {
                second[i] ^= key[i % key.Length];
            }
            BinaryReader body = new BinaryReader(new MemoryStream(second));
            Assert.Equal((ushort)MessageType.MSG_U2GS_HeartBeatReal, body.ReadUInt16());
            Assert.Equal(4242u, body.ReadUInt32());
        }
    }
}
