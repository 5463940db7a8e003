// Stand-in for the YIM voice and chat SDK (YIMEngine): the client API. The voice and chat service
// is a server and is not rebuilt: IMService keeps users, rooms, members and messages in this
// process, and every answer reaches the listeners on a later frame (through IMCallbackPump), as
// the SDK's answers do. Login signs in with the user ID the caller passes. There is no microphone
// here and no speech recognizer: a recording is silence as long as the time between start and
// stop, written to a WAV file, and its recognized text is empty.
// This folder is compiled into Client (see Client.csproj): the project declares part of this SDK
// itself (ChatType, LoginListen, ... in 001_Database/src/YIMEngine/), which these types use.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace YIMEngine
{
    public class IMAPI
    {
        static IMAPI s_instance;

        LoginListen m_loginListen;
        MessageListen m_messageListen;
        ChatRoomListen m_chatRoomListen;
        DownloadListen m_downloadListen;
        ContactListen m_contactListen;
        AudioPlayListen m_audioPlayListen;
        LocationListen m_locationListen;

        /// <summary>
        /// Both settings are kept here but read nowhere. Nothing recognizes speech or picks a
        /// server, so they change nothing, whereas the SDK uses them for the speech-to-text
        /// language and the server region it connects to.
        /// </summary>
        SpeechLanguage m_speechLanguage;
        ServerZone m_serverZone;
        /// <summary>
        /// SetVolume clamps the volume to 0..1 and keeps it, but nothing plays sound here, so it
        /// has no effect, unlike the SDK, where it sets the playback volume.
        /// </summary>
        float m_volume = 1.0f;
        bool m_initialized;
        string m_userID;

        VoiceMessage m_recording;
        float m_recordStartTime;

        readonly Queue<Action> m_pending = new Queue<Action>();
        IMCallbackPump m_pump;

        public static IMAPI Instance()
        {
            if (s_instance == null)
                s_instance = new IMAPI();
            return s_instance;
        }

        internal string UserID { get { return m_userID; } }

        public void SetLoginListen(LoginListen listen) { m_loginListen = listen; }
        public void SetMessageListen(MessageListen listen) { m_messageListen = listen; }
        public void SetChatRoomListen(ChatRoomListen listen) { m_chatRoomListen = listen; }
        public void SetDownloadListen(DownloadListen listen) { m_downloadListen = listen; }
        public void SetContactListen(ContactListen listen) { m_contactListen = listen; }
        public void SetAudioPlayListen(AudioPlayListen listen) { m_audioPlayListen = listen; }
        public void SetLocationListen(LocationListen listen) { m_locationListen = listen; }

        public void SetSpeechRecognizeLanguage(SpeechLanguage language) { m_speechLanguage = language; }
        public void SetServerZone(ServerZone zone) { m_serverZone = zone; }
        public void SetVolume(float volume) { m_volume = Mathf.Clamp01(volume); }

        public ErrorCode Init(string appKey, string appSecret)
        {
            if (string.IsNullOrEmpty(appKey) || string.IsNullOrEmpty(appSecret))
                return ErrorCode.ParamInvalid;
            m_initialized = true;
            return ErrorCode.Success;
        }

        #region login
        /// <summary>
        /// The token and regionInfo are ignored and nothing is checked with a server, so any
        /// non-empty user ID signs in while logged out. The SDK instead passes them to its service
        /// to authenticate.
        /// </summary>
        public ErrorCode Login(string userID, string token, string regionInfo)
        {
            if (!m_initialized)
                return ErrorCode.NotInit;
            if (string.IsNullOrEmpty(userID))
                return ErrorCode.ParamInvalid;
            if (m_userID != null)
                return ErrorCode.AlreadyLogin;
            m_userID = userID;
            IMService.Connect(this);
            Post(delegate { if (m_loginListen != null) m_loginListen.OnLogin(ErrorCode.Success, userID); });
            return ErrorCode.Success;
        }

        public ErrorCode Logout()
        {
            if (m_userID == null)
                return ErrorCode.NotLogin;
            CancleAudioMessage();
            IMService.Disconnect(this);
            m_userID = null;
            Post(delegate { if (m_loginListen != null) m_loginListen.OnLogout(); });
            return ErrorCode.Success;
        }
        #endregion

        #region rooms
        public ErrorCode JoinChatRoom(string roomID)
        {
            if (m_userID == null)
                return ErrorCode.NotLogin;
            if (string.IsNullOrEmpty(roomID))
                return ErrorCode.ParamInvalid;
            IMService.Join(this, roomID);
            Post(delegate { if (m_chatRoomListen != null) m_chatRoomListen.OnJoinRoom(ErrorCode.Success, roomID); });
            return ErrorCode.Success;
        }

        public ErrorCode LeaveChatRoom(string roomID)
        {
            if (m_userID == null)
                return ErrorCode.NotLogin;
            if (string.IsNullOrEmpty(roomID))
                return ErrorCode.ParamInvalid;
            ErrorCode code = IMService.Leave(this, roomID) ? ErrorCode.Success : ErrorCode.NotInRoom;
            Post(delegate { if (m_chatRoomListen != null) m_chatRoomListen.OnLeaveRoom(code, roomID); });
            return code;
        }
        #endregion

        #region voice messages
        /// <summary>Starts recording a voice message for a room or a user; requestID gets its ID.</summary>
        public ErrorCode SendAudioMessage(string receiverID, ChatType chatType, ref ulong requestID)
        {
            if (m_userID == null)
                return ErrorCode.NotLogin;
            if (string.IsNullOrEmpty(receiverID) || chatType == ChatType.Unknow)
                return ErrorCode.ParamInvalid;
            if (m_recording != null)
                return ErrorCode.StatusError;
            m_recording = new VoiceMessage();
            m_recording.RequestID = IMService.NextRequestID();
            m_recording.SenderID = m_userID;
            m_recording.ReceiveID = receiverID;
            m_recording.ChatType = chatType;
            m_recording.MessageType = MessageBodyType.Voice;
            m_recordStartTime = Time.realtimeSinceStartup;
            requestID = m_recording.RequestID;
            return ErrorCode.Success;
        }

        /// <summary>Ends the recording, writes it to the audio cache and sends it.</summary>
        public ErrorCode StopAudioMessage()
        {
            if (m_recording == null)
                return ErrorCode.StatusError;
            VoiceMessage message = m_recording;
            m_recording = null;
            float seconds = Time.realtimeSinceStartup - m_recordStartTime;
            message.Duration = Mathf.RoundToInt(seconds);
            message.Text = "";
            byte[] audio = IMService.SilentWav(seconds);
            string path = GetAudioCachePath() + message.RequestID + ".wav";
            Directory.CreateDirectory(GetAudioCachePath());
            File.WriteAllBytes(path, audio);
            Post(delegate { if (m_messageListen != null) m_messageListen.OnStartSendAudioMessage(message.RequestID, ErrorCode.Success, message.Text, path, message.Duration); });
            ErrorCode sent = IMService.Send(this, message, audio);
            uint sendTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Post(delegate { if (m_messageListen != null) m_messageListen.OnSendAudioMessageStatus(message.RequestID, sent, message.Text, path, message.Duration, sendTime, false, 0, 0); });
            return ErrorCode.Success;
        }

        /// <summary>Drops the running recording; nothing is sent.</summary>
        public ErrorCode CancleAudioMessage()
        {
            if (m_recording == null)
                return ErrorCode.StatusError;
            m_recording = null;
            return ErrorCode.Success;
        }

        /// <summary>Saves the audio of a received voice message to savePath.</summary>
        public ErrorCode DownloadAudioFile(ulong requestID, string savePath)
        {
            if (m_userID == null)
                return ErrorCode.NotLogin;
            if (string.IsNullOrEmpty(savePath))
                return ErrorCode.ParamInvalid;
            MessageInfoBase message;
            byte[] audio;
            if (!IMService.TryGetMessage(requestID, out message, out audio))
            {
                Post(delegate { if (m_downloadListen != null) m_downloadListen.OnDownload(ErrorCode.MessageNotFound, null, savePath); });
                return ErrorCode.MessageNotFound;
            }
            string folder = Path.GetDirectoryName(savePath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            File.WriteAllBytes(savePath, audio);
            Post(delegate { if (m_downloadListen != null) m_downloadListen.OnDownload(ErrorCode.Success, message, savePath); });
            return ErrorCode.Success;
        }

        /// <summary>There is no audio output: a file that exists plays to its end at once.</summary>
        public ErrorCode StartPlayAudio(string path)
        {
            ErrorCode code = File.Exists(path) ? ErrorCode.Success : ErrorCode.FileNotExist;
            Post(delegate { if (m_audioPlayListen != null) m_audioPlayListen.OnPlayCompletion(code, path); });
            return code;
        }

        public string GetAudioCachePath()
        {
            return Application.temporaryCachePath + "/YIMAudio/";
        }

        public void ClearAudioCachePath()
        {
            string path = GetAudioCachePath();
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path))
                    File.Delete(file);
            }
        }
        #endregion

        public ErrorCode BlockUser(string userID, bool block)
        {
            if (m_userID == null)
                return ErrorCode.NotLogin;
            if (string.IsNullOrEmpty(userID))
                return ErrorCode.ParamInvalid;
            IMService.Block(m_userID, userID, block);
            Post(delegate { if (m_messageListen != null) m_messageListen.OnBlockUser(ErrorCode.Success, userID, block); });
            return ErrorCode.Success;
        }

        #region answers from the service
        internal void OnUserJoined(string roomID, string userID)
        {
            Post(delegate { if (m_chatRoomListen != null) m_chatRoomListen.OnUserJoinChatRoom(roomID, userID); });
        }

        internal void OnUserLeft(string roomID, string userID)
        {
            Post(delegate { if (m_chatRoomListen != null) m_chatRoomListen.OnUserLeaveChatRoom(roomID, userID); });
        }

        internal void OnReceived(MessageInfoBase message)
        {
            Post(delegate { if (m_messageListen != null) m_messageListen.OnRecvMessage(message); });
        }

        /// <summary>Queues an answer for the listeners; the pump delivers it on the next frame.</summary>
        void Post(Action answer)
        {
            if (m_pump == null)
            {
                GameObject go = new GameObject("YIMEngine");
                UnityEngine.Object.DontDestroyOnLoad(go);
                m_pump = go.AddComponent<IMCallbackPump>();
                m_pump.api = this;
            }
            m_pending.Enqueue(answer);
        }

        internal void DeliverPending()
        {
            int count = m_pending.Count;
            for (int i = 0; i < count; i++)
                m_pending.Dequeue()();
        }
        #endregion
    }

    /// <summary>Delivers the SDK's queued answers to the listeners once a frame.</summary>
    public class IMCallbackPump : MonoBehaviour
    {
        internal IMAPI api;

        void Update()
        {
            api.DeliverPending();
        }
    }
}
