/*
 * Keeps a per-session cache of compressed voice clips keyed by "roleID_key" and moves clips
 * between recording, the server and playback. SendAudio caches the local clip and queues its key,
 * and PopSendAudoiFront removes queued keys oldest first. When the server answers with error code
 * 0, a CMT_AUDIO chat node carrying key, length and role ID is sent and the cooldown callback
 * fires. Playing a clip that is not cached records its target GameObject and requests the clip.
 * Recv_RespChatVoice then gathers the packets, joins them in index order, caches the result and
 * plays it, with the length taken from AddRecvsLen.
 */
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using UnityEngine;
using MoPhoGames.USpeak.Core;
using Common;

public class VoiceManager : Singleton<VoiceManager>
{
    /// <summary>
    /// One clip: m_data holds the compressed bytes that PlayAudio decompresses, and m_len is the
    /// length passed to the player and to the chat message.
    /// </summary>
    public class ChatAudio
    {
        public byte[] m_data;

        public byte m_count;
        public byte m_index;
        public byte m_cur;

        public float m_len;
    }

    public const int KMaxLenOfVoiceData = 1024 * 10;    
    /// <summary>
    /// Cooldown passed to OnResetVoiceCD after a server reply with code 0; Initialize replaces the
    /// default with the voicechat_cd global setting.
    /// </summary>
    public int KVoiceInternal = 10;

    /// <summary>
    /// Queue of own clip keys, oldest first; PopSendAudoiFront takes from the front.
    /// </summary>
    List<TAudioKey> m_audioSendCache = new List<TAudioKey>();

    /// <summary>
    /// Own and received clips, keyed "roleID_key"; entries stay until BackToLoginClearData.
    /// </summary>
    Dictionary<string, ChatAudio> m_audioCached = new Dictionary<string, ChatAudio>();
    /// <summary>
    /// Packets received so far for each clip key, counted against m_count to detect completion.
    /// </summary>
    Dictionary<string, List<GS2U_RespChatVoice>> m_audioRecvCache = new Dictionary<string, List<GS2U_RespChatVoice>>();
    /// <summary>
    /// GameObject to play a requested clip on, held until its last packet arrives.
    /// </summary>
    Dictionary<string, GameObject> m_goes = new Dictionary<string, GameObject>();
    Dictionary<string, float> m_recvsLen = new Dictionary<string, float>();

    bool m_isAudioSending;
    int m_curSendIndex;

    public int audioSendCount {
        get { return m_audioSendCache.Count; } }

    public delegate void ResetVoiceCD(int cd);
    public ResetVoiceCD OnResetVoiceCD;

    public class TAudioKey
    {
        public ChatChannel m_channel;
        public ulong m_roleID;
        public uint m_key;

        public TAudioKey(ChatChannel channel, ulong roleID, uint key)
        {
            m_channel = channel;
            m_roleID = roleID;
            m_key = key;
        }
    }

    protected NetMessageReg m_msgReg = null;

    public override void Initialize()
    {
        base.Initialize();

        if (m_msgReg == null)
        {
            // Handlers are bound once; Uninitialize disposes the registration and clears it, so a
            // later Initialize binds them again.
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] 
            { 
                NetMessageReg.Bind<GS2U_RespChatVoice>(Recv_RespChatVoice)
                ,NetMessageReg.Bind<GS2U_RespChatVoiceError>(Recv_RespChatVoiceError)
                
            });
        }

        KVoiceInternal = Database.Cfgglobalsetup.GetInt("voicechat_cd");
    }

    public void BackToLoginClearData()
    {
        // Empties the clip caches and pending lookups; the send queue m_audioSendCache is left as
        // it is.
        m_audioCached.Clear();
        m_audioRecvCache.Clear();
        m_goes.Clear();
        m_recvsLen.Clear();
    }

    public override void Uninitialize()
    {
        base.Uninitialize();

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    public void PlayAudio(ulong roleID, uint key, GameObject go)
    {
        // On a cache miss, go is stored under the clip key and the clip is requested;
        // Recv_RespChatVoice calls back here once all packets arrive, and that call hits the
        // cache.
        ChatAudio chatAudio = getAudio(roleID, key);

        if (chatAudio == null)
        {
            string audioKey = string.Format("{0}_{1}", roleID, key);
            m_goes[audioKey] = go;

            SendRequestAudio(roleID, key);
        }
        else
        {
            // Decompresses the cached bytes on every play; the cache keeps only the compressed
            // form.
            AudioClip audioClip = USpeakAudioClipCompressor.DecompressAudioClip(chatAudio.m_data, 0, 1, false, BandMode.Wide, 1f);
            AudioPlayPanel.Open(audioClip, chatAudio.m_len, go);
        }
    }

    ChatAudio getAudio(ulong roleID, uint key)
    {
        ChatAudio chatAudio = null;
        string audioKey = string.Format("{0}_{1}", roleID, key);
        m_audioCached.TryGetValue(audioKey, out chatAudio);

        return chatAudio;
    }

    public void SendAudio(ref byte[] data, float len)
    {
        // The key is only the millisecond part of the clock (0–999). On a clash it is moved up by
        // one until it is free.
        int timeKey = DateTime.Now.Millisecond;
        ChatChannel channelID = Singleton<ChatManager>.Instance.m_sendChannel;
        ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        uint key = (uint)timeKey;
        string audioKey = string.Format("{0}_{1}", roleID, key);

        while (m_audioCached.ContainsKey(audioKey))
        {
            ++key;
            audioKey = string.Format("{0}_{1}", roleID, key);
        }        

        // Own clips go straight into the cache so they can be replayed without a server round
        // trip, and the same key is queued for sending.
        ChatAudio chatAudio = new ChatAudio();
        chatAudio.m_data = data;
        chatAudio.m_len = len;
        m_audioCached.Add(audioKey, chatAudio);

        m_audioSendCache.Add(new TAudioKey(channelID, roleID, key));
    }

    void SendAudioMessage(ulong roleID, uint key)
    {
        List<ChatNode> node = new List<ChatNode>();

        ChatAudio chatAudio = null;
        string audioKey = string.Format("{0}_{1}", roleID, key);
        m_audioCached.TryGetValue(audioKey, out chatAudio);        
       
        ChatNode chat2 = Singleton<ChatManager>.Instance.GetEmptyNode();

        chat2.m_type = (int)ChatMessageType.CMT_AUDIO;
        chat2.m_param1 = key.ToString();
        // The length is written with two decimals, or "0" when the clip is not cached.
        chat2.m_param2 = chatAudio == null ? "0" : chatAudio.m_len.ToString("f2");
        chat2.m_param3 = roleID.ToString();
        node.Add(chat2);

        Singleton<ChatManager>.Instance.SendChatMsg(node);
        node = null;
    }

    void SendRequestAudio(ulong roleID, uint key)
    {
        U2GS_ReqChatVoice req = new U2GS_ReqChatVoice();
        req.m_key = key;
        req.m_playerID = roleID;

        Networker.Instance.SendMessage(req);
    }

    public void Recv_RespChatVoice(GS2U_RespChatVoice msg)
    {
        List<GS2U_RespChatVoice> voice = null;
        string audioKey = string.Format("{0}_{1}", msg.m_playerID, msg.m_key);
        if (!m_audioRecvCache.TryGetValue(audioKey, out voice))
        {
            voice = new List<GS2U_RespChatVoice>();
            m_audioRecvCache.Add(audioKey, voice);
        }

        // Packets may arrive in any order; assembly starts when the stored count equals this
        // packet's m_count.
        voice.Add(msg);

        //收包完成
        if (voice.Count == msg.m_count)
        {
            ChatAudio chatAudio = new ChatAudio();
            chatAudio.m_count = msg.m_count;
            // Length stays 0 when AddRecvsLen stored nothing for this key; the stored value is
            // consumed here.
            m_recvsLen.TryGetValue(audioKey, out chatAudio.m_len);
            m_recvsLen.Remove(audioKey);

            // Sorts packets by m_index, ascending, before joining them.
            voice.Sort((a, b) => { return a.m_index <= b.m_index ? (a.m_index != b.m_index ? -1 : 0) : 1; });

            // Two passes: sum the packet sizes, then copy the bytes in order. Packets of 400 and
            // 250 bytes give a 650-byte clip.
            int totalLen = 0;
            for (int i = 0; i < voice.Count; ++i)
            {
                totalLen += voice[i].m_data.Count;
            }

            chatAudio.m_data = new byte[totalLen];
            int count = 0;
            for (int i = 0; i < voice.Count; ++i)
            {
                for (int j = 0; j < voice[i].m_data.Count; ++j)
                {
                    chatAudio.m_data[count++] = voice[i].m_data[j];
                }
            }

            // Dictionary.Add throws if this key is already cached.
            m_audioCached.Add(audioKey, chatAudio);

            GameObject billboard = null;
            m_goes.TryGetValue(audioKey, out billboard);
            // Plays through PlayAudio, which now finds the cache entry; billboard is null when no
            // GameObject was stored for this key.
            PlayAudio(msg.m_playerID, msg.m_key, billboard);
            m_goes.Remove(audioKey);
        }
    }

    public void Recv_RespChatVoiceError(GS2U_RespChatVoiceError msg)
    {
        // Only code 0 sends the chat message announcing the clip and restarts the cooldown; other
        // codes do nothing here.
        if (msg.m_errorCode == 0)
        {
            SendAudioMessage(msg.m_playerID, msg.m_key);

            if (OnResetVoiceCD != null)
            {
                OnResetVoiceCD(KVoiceInternal);
            }

        }
    }

    public ChatAudio GetAudioByKey(string key)
    {
        ChatAudio chatAudio = null;
        m_audioCached.TryGetValue(key, out chatAudio);
        
        return chatAudio;
    }

    public void PopSendAudoiFront(out VoiceManager.TAudioKey tmp)
    {
        // An empty queue throws here, so callers check audioSendCount first.
        tmp = m_audioSendCache[0];
        m_audioSendCache.RemoveAt(0);
    }

    public void AddRecvsLen(string key, float len)
    {
        // Overwrites any earlier value; Recv_RespChatVoice reads and removes it when the clip with
        // this key completes.
        m_recvsLen[key] = len;
    }
}
