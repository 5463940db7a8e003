/*
 * Push-to-talk voice chat on one button. A press or release makes a mark of MARK_VOICEPANEL plus
 * "/true" or "/false" and passes it to OnPressVoiceCore, either directly or after a platform
 * permission request whose result arrives through the event registered in Start. A press mutes
 * music and starts the microphone 0.5 seconds later. A release (or Update at 12 seconds, or when
 * the microphone stops) calls EndAudio, which rejects clips that are too short or dragged away,
 * and otherwise compresses the clip and hands it to VoiceManager. Update also takes queued audio
 * from VoiceManager one item at a time and sends it in 10240-byte chunks from a coroutine.
 */
using PelnoTra;
using UnityEngine;
using Locale;
using PlatformHelper;
using MoPhoGames.USpeak.Core;
using System.Collections;
using Network.Messages;
using Network;
using System.Collections.Generic;
using UICommon;
using Common;

public class VoicePanel : MonoBehaviour {

    // 默认变量
    public const int KMaxVoiceLen = 12;
    /// <summary>
    /// A clip must last strictly longer than this many seconds to be sent.
    /// </summary>
    public const int KMinVoiceLen = 2;
    /// <summary>
    /// Drag distance beyond which a release cancels. Start sets it to 0.8 of the CD sprite's width,
    /// so a 60-wide sprite gives 48.
    /// </summary>
    public float m_voiceIconWidth = 50;

    // 后面要弹出的语音CD
    int m_KVoiceInternal = 10;
    /// <summary>
    /// Drag deltas added up since recording began; StartRecord sets it back to zero.
    /// </summary>
    private Vector2 m_move = Vector2.zero;

    private bool m_soundSwitch = false;
    private bool m_isRecording = false;
    private AudioClip m_audioClip = null;
    private UILabel m_labelChannel;
    private float m_recordStartTime;
    private AudioRecordPanel m_arpState = null;


    public UISprite m_voiceCD;
    private bool m_isAudioSending = false;

    private float s_voiceCD;
    private bool m_VoicePermission = false;

    void Start()
    {
        UIEventListener.Get(gameObject).onPress += this.OnPressVoice;
        UIEventListener.Get(gameObject).onDrag += this.OnMove;
        Transform temp = transform.FindChild("CD");
        m_voiceCD = (temp == null) ? null : temp.GetComponent<UISprite>();
        UISprite vtemp = (temp == null) ? null : temp.GetComponent<UISprite>();
        m_voiceIconWidth = vtemp == null ? m_voiceIconWidth : vtemp.width * 0.8f;
        if (m_voiceCD != null)
        {
            m_voiceCD.fillAmount = 0f;
        }

        m_KVoiceInternal = VoiceManager.Instance.KVoiceInternal;

        // Appends Time.fixedTime, giving for example "VoicePanel3.5". OnPressVoiceCore accepts
        // only marks that contain this text.
        MARK_VOICEPANEL += Time.fixedTime;
        // Permission results arrive asynchronously through this event. OnDestroy removes the
        // handler so a destroyed panel is not called.
        PlatformInterface.AddRequestPermissionEvent(OnPressVoiceCore);
    }

    public void OnDestroy()
    {
        PlatformInterface.RemoveRequestPermissionEvent(OnPressVoiceCore);
    }

    private string MARK_VOICEPANEL = "VoicePanel";
    void Update()
    {
        if (s_voiceCD > 0)
        {
            s_voiceCD -= Time.deltaTime;
            s_voiceCD = s_voiceCD < 0 ? 0 : s_voiceCD;
            float fillVal = s_voiceCD / m_KVoiceInternal;
            if (m_voiceCD)
            {
                m_voiceCD.fillAmount = fillVal;
            }
        }

        if (m_audioClip != null)
        {
            // Stops the recording after 12 seconds, the same as KMaxVoiceLen.
            if ((Time.time - m_recordStartTime) > 12)
            {
                this.EndAudio();
            }
            else if (!Microphone.IsRecording(null))
            {
                string strText = TextManager.GetText_S(TextDef.chat_audio_record_disable);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, strText);
                this.EndAudio();
            }
        }

        // Only one send runs at a time; SendAudioCoroutine clears the flag when it finishes.
        if (m_isAudioSending)
        {
            return;
        }
        if (VoiceManager.Instance.audioSendCount == 0)
        {
            return;
        }

        m_isAudioSending = true;
        VoiceManager.TAudioKey audioKey = null;
        // PopSendAudoiFront is reached only when the queue count above is non-zero.
        VoiceManager.Instance.PopSendAudoiFront(out audioKey);
        Common.Root.coro.StartCoroutine(SendAudioCoroutine(audioKey.m_channel, audioKey.m_roleID, audioKey.m_key));
    }

    /// <summary>
    /// Splits the audio into 10240-byte chunks numbered from 1. With 25000 bytes, 25000 / 10240 = 2
    /// with 4520 left over, so 3 chunks go out: 10240, 10240 and 4520 bytes. If no audio matches
    /// the key, the flag is cleared at once.
    /// </summary>
    IEnumerator SendAudioCoroutine(ChatChannel channel, ulong roleID, uint key)
    {
        string sKey = string.Format("{0}_{1}", roleID, key);
        VoiceManager.ChatAudio audio = VoiceManager.Instance.GetAudioByKey(sKey);
        if (audio != null)
        {
            audio.m_cur = 0;
            audio.m_index = 0;
            audio.m_count = (byte)(audio.m_data.Length / 10240);
            if (audio.m_data.Length % 10240 != 0)
            {
                audio.m_count += 1;
            }

            U2GS_ChatVoice msg = new U2GS_ChatVoice();
            msg.m_key = key;
            msg.m_channel = (sbyte)channel;
            msg.m_playerID = roleID;
            msg.m_count = audio.m_count;

            while (audio.m_cur < audio.m_count)
            {
                int start = audio.m_cur * 10240;
                int length = 10240;
                if (start + length > audio.m_data.Length)
                {
                    length = audio.m_data.Length - start;
                }
                msg.m_index = (byte)(audio.m_cur + 1);
                msg.m_data = new List<byte>(length);
                for (int i = start, j = start + length; i < j; ++i)
                {
                    msg.m_data.Add(audio.m_data[i]);
                }
                Networker.Instance.SendMessage(msg);
                audio.m_cur++;
                // Waits 0.1 seconds between chunks, so 3 chunks take about 0.3 seconds.
                yield return new WaitForSeconds(0.1f);
            }
        }
        m_isAudioSending = false;
    }

    private float oldBgMusicVolume;
    private float oldOtherMusicVolume;
    private bool m_isSoundPaused;

    /// <summary>
    /// Calls must come in pairs, pause then resume. Pausing twice would save the zeroed volumes and
    /// restore silence. A resume without a pause before it, as EndAudio does after a press that
    /// never paused, changes nothing.
    /// </summary>
    private void PauseSound(bool pause)
    {
        if (pause)
        {
            this.oldBgMusicVolume = SoundSystem.bgMusicVolume;
            this.oldOtherMusicVolume = SoundSystem.otherMusicVolume;

            SoundSystem.bgMusicVolume = 0;
            SoundSystem.otherMusicVolume = 0;
            this.m_isSoundPaused = true;
        }
        else if (this.m_isSoundPaused)
        {
            SoundSystem.bgMusicVolume = this.oldBgMusicVolume;
            SoundSystem.otherMusicVolume = this.oldOtherMusicVolume;
            this.m_isSoundPaused = false;
        }
    }

    private int timerIdStartRecord = 0;

    /// <summary>
    /// Sets the record panel to state 1 once the total drag exceeds m_voiceIconWidth, and back to 0
    /// when it falls under. EndAudio cancels by the same test.
    /// </summary>
    public void OnMove(GameObject go, Vector2 delta)
    {
        if (Vector2.Distance(delta, Vector2.zero) != 0)
        {
            m_move += delta;
            if (m_arpState != null)
            {
                m_arpState.state = (AudioRecordPanel.TState)(m_move.magnitude > m_voiceIconWidth ? 1 : 0);
            }
        }
    }

    public void OnPressVoice(GameObject go, bool state)
    {
        string mark = MARK_VOICEPANEL + "/" + (state ? "true" : "false");
        if (this.m_VoicePermission)
        {
            // With permission already granted this runs at once; otherwise the request's result
            // comes back through the registered event.
            OnPressVoiceCore(true, PlatformInterface.AndroidPermission_RecordAudio, mark);
        }
        else
        {
            PlatformInterface.RequestPermission(PlatformInterface.AndroidPermission_RecordAudio, mark);
        }
    }

    private void OnPressVoiceCore(bool value, string permission, string mark)
    {
        // Ignores other permissions and marks from other panels. A denial shows a message and goes
        // no further.
        if (permission != PlatformInterface.AndroidPermission_RecordAudio || !mark.Contains(MARK_VOICEPANEL))
        {
            return;
        }

        if (!value)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Singleton<TextManager>.Instance.GetText(TextDef.unauthorized_mic));
            return;
        }

        var tokens = mark.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (tokens == null)
        {
            return;
        }
        // The mark must split on '/' into exactly the panel part and the press state.
        if (tokens.Length != 2)
        {
            return;
        }

        // Permission is remembered for the following release. It is cleared again on release, so
        // the next press asks again.
        this.m_VoicePermission = true;

        if (tokens[1].Equals("true"))   // 开始按
        {
            if (s_voiceCD > 0)
            {
                string strText = TextManager.GetText_S(TextDef.chat_audio_cd);
                strText += m_KVoiceInternal + TextManager.GetText_S(TextDef.B_4);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, strText);
                return;
            }

            if (DeviceSetting.hasAudioRecordPermission(""))
            {
                // 暂停主界面声音
                PauseSound(true);

                // Recording starts 0.5 seconds later. A release before then lets EndAudio remove
                // this timer, so no recording starts.
                timerIdStartRecord = TimerUtil.SetTimeOut(0.5f, this.StartRecord);
            }
        }
        else // 结束(发送)
        {
            EndAudio();
            m_VoicePermission = false;
        }
    }

    /// <summary>
    /// Logs each microphone device name, starts a non-looping clip of KMaxVoiceLen seconds at 16000
    /// Hz, resets the drag total and opens the record panel.
    /// </summary>
    private void StartRecord()
    {
        m_isRecording = true;
        string[] ds = Microphone.devices;
        for (int j = 0; j < ds.Length; ++j)
        {
            ULogFile.sharedInstance.Log(ds[j]);
        }

        m_audioClip = null;
        m_audioClip = Microphone.Start("", false, KMaxVoiceLen, 16000);
        m_recordStartTime = Time.time;
        m_move = Vector2.zero;
        m_arpState = AudioRecordPanel.Open(KMaxVoiceLen);
    }

    private void EndAudio()    
    {
        // Removing the timer first stops a pending StartRecord from firing after the release.
        TimerUtil.RemoveTimeOut(timerIdStartRecord);

        // 恢复主界面声音
        PauseSound(false);

        // Acts only on a recording that StartRecord actually began.
        if ((m_audioClip != null) && m_isRecording)
        {
            m_isRecording = false;
            Microphone.End("");
            float useTime = Time.time - m_recordStartTime;
            // useTime is capped at 12. Held 1.5 seconds, the clip fails the KMinVoiceLen test and
            // the panel is set to Failed. Held 5 seconds with a drag of 30 against 48, it is
            // compressed and sent with duration 5.
            useTime = useTime > KMaxVoiceLen ? KMaxVoiceLen : useTime;
            if (useTime > KMinVoiceLen)
            {
                if (m_move.magnitude > m_voiceIconWidth)
                {
                    string strText = TextManager.GetText_S(TextDef.chat_audio_cancel);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, strText);
                }
                else
                {
                    int kLength = 0;
                    byte[] data = USpeakAudioClipCompressor.CompressAudioClip(m_audioClip, out kLength);
                    VoiceManager.Instance.SendAudio(ref data, useTime);
                }

                // The panel is closed only on the accepted-length path, whether the clip was sent
                // or cancelled.
                AudioRecordPanel.Close();
            }
            else
            {
                string strText = TextManager.GetText_S(TextDef.chat_audio_record_too_short);
                strText = string.Format(strText, KMinVoiceLen);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, strText);

                if (m_arpState != null)
                {
                    m_arpState.state = AudioRecordPanel.TState.Failed;
                }
            }
            // Clearing the clip stops Update from ending the recording again.
            m_audioClip = null;
            m_arpState = null;
        }
    }
}
