/*
 * Masks packet bytes with XOR using a session key that the server sends. Unpack decodes each
 * incoming message in place with the current key. If the message carries a new key, Unpack parses
 * it, replies with the old and new keys and then switches to the new key for later traffic. Pack
 * masks outgoing data only once a key exists, and Clear drops the key so data passes through
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System.Text;
using System.IO;
using Network.Messages;

namespace Network
{
    class NetPacker
    {
        public void Initialize()
        {
            Networker.Instance.Register(MessageType.MSG_GS2U_SessionKey, this._OnGS2U_SessionKey);
        }
        
        public void Uninitialize()
        {
            Networker.Instance.UnRegister(MessageType.MSG_GS2U_SessionKey, this._OnGS2U_SessionKey);
        }

        public void Clear()
        {
            this.m_sessionKey = null;
        }

        private byte[] m_sessionKey = null;

        /// <summary>
        /// The key message itself was decoded with the previous key. The ack's old key is empty the
        /// first time, and the stored key changes only after the ack is sent. The key bytes are the
        /// UTF-8 form of the string.
        /// </summary>
        public void OnGS2U_SessionKey(BaseMessage msg)
        {
            GS2U_SessionKey gk = msg as GS2U_SessionKey;
            U2GS_SessionKeyAck ack = new U2GS_SessionKeyAck();
            ack.m_newKey = gk.m_key;
            if(this.m_sessionKey != null)
            {
                ack.m_oldKey = Encoding.UTF8.GetString(this.m_sessionKey);
            }
            else
            {
                ack.m_oldKey = string.Empty;
            }
            Networker.Instance.SendMessage(ack);

            this.m_sessionKey = Encoding.UTF8.GetBytes(gk.m_key);
        }

        /// <summary>
        /// Registered with Networker but empty; key messages are handled through Unpack instead.
        /// </summary>
        public void _OnGS2U_SessionKey(BaseMessage msg)
        {
        }

        /// <summary>
        /// With no key or null data, returns the input buffer and length untouched.
        /// </summary>
        public KeyValuePair<byte[], int> Pack(byte[] data, int len)
        {
            if(this.m_sessionKey != null && data != null)
            {
                return Encode(data, len);
            }
            return new KeyValuePair<byte[], int>(data, len);
        }

        public MessageData Unpack(MessageData msg)
        {
            if (this.m_sessionKey != null)
            {
                msg.data = Decode(msg.data, (int)msg.dataSize);
            }

            if (msg.id == (ushort)MessageType.MSG_GS2U_SessionKey)
            {
                using (MemoryStream ms = new MemoryStream(msg.data))
                {
                    using (var reader = new FastBinaryReader(ms))
                    {
                        BaseMessage data = GS2U_SessionKey.Create(reader);
                        if (data != null)
                        {
                            this.OnGS2U_SessionKey(data);
                        }
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Byte i is XORed with key[i % keyLen] in place, so with a 3-byte key, byte 4 uses key[1];
        /// applying it twice restores the data.
        /// </summary>
        private byte[] Decode(byte[] data, int len)
        {
            if (data == null)
            {
                return data;
            }

            int keyLen = this.m_sessionKey.Length;
            int size = len;
            for (int i = 0; i < size; ++i)
            {
                byte c = this.m_sessionKey[i % keyLen];
                data[i] = (byte)(data[i] ^ c);
            }
            return data;
        }

        /// <summary>
        /// The first four bytes stay unmasked, and byte 4 pairs with key[0]. With len 10 and a
        /// 4-byte key, bytes 4–9 use key 0,1,2,3,0,1. The top bit of the first four bytes, read as
        /// a native-order uint, is then set. Buffers of four bytes or fewer are returned unchanged.
        /// </summary>
        private unsafe KeyValuePair<byte[], int> Encode(byte[] data, int len)
        {
            if(len > 4)
            {
                int keyLen = this.m_sessionKey.Length;
                for (int i = 0, j = 4, size = len; j < size; ++i,++j)
                {
                    byte c = this.m_sessionKey[i % keyLen];
                    data[j] = (byte)(data[j] ^ c);
                }

                fixed (byte* d = data)
                {
                    uint* bpos = (uint*)d;
                    *bpos |= 0x80000000;
                }
            }

            return new KeyValuePair<byte[], int>(data, len);
        }
    }
}
