/*
 * Interface for a voice plugin covering speech-to-text, joining and speaking in voice channels,
 * private voice messages, volume, user blocking and audio playback. Recognition results arrive
 * through the VoiceMsg event, and several operations report back through callbacks rather than
 * return values.
 */
using System;

/// <summary>
/// 语音插件接口定义
/// </summary>
public interface IVoicePlugin
{

    /// <summary>
    /// 语音识别成功
    /// </summary>
    event VoiceMessage VoiceMsg;

    /// <summary>
    /// 初始化
    /// </summary>
    void Init(string name);

    //语音识别相关
    void VoiceConvertToText_StartSpeak();
    void VoiceConvertToText_StopSpeak(Action<string> action);
    bool VoiceConvertToText_Status { get; }


    //语音频道相关
    void JoinChatChannel(string chatChannel, Action<string, bool> callback);
    void LeaveChatChannel(string chatChannel, Action<string, bool> callback);
    void StartSpeak_ChatChannel(string chatChannel);
    void EndSpeak_ChatChannel(Action<string, string, int, bool> callback);

    //语音私聊
    void StartSpeak_PrivateChat(string userID);
    void EndSpeak_PrivateChat(Action<string, string, int, bool> callback);
    void CancelSpeak();

    //其他
    void SetVolume(float volume);
    /// <summary>
    /// The block flag is used both to block and to unblock the user.
    /// </summary>
    void BlockUser(string userID, bool block, Action<string, bool> callback);
    void PlayAudio(string path);
}
