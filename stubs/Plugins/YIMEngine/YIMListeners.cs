// Stand-in for the YIM voice and chat SDK (YIMEngine): the listener interfaces through which the
// SDK answers, with the methods the project's VoicePlugin implements.
using System.Collections.Generic;

namespace YIMEngine
{
    public interface ChatRoomListen
    {
        void OnJoinRoom(ErrorCode errorcode, string strChatRoomID);
        void OnLeaveRoom(ErrorCode errorcode, string strChatRoomID);
        void OnUserJoinChatRoom(string strRoomID, string strUserID);
        void OnUserLeaveChatRoom(string strRoomID, string strUserID);
        void OnGetRoomMemberCount(ErrorCode errorcode, string strRoomID, uint count);
    }

    public interface MessageListen
    {
        void OnStartSendAudioMessage(ulong iRequestID, ErrorCode errorcode, string strText, string strAudioPath, int iDuration);
        void OnSendAudioMessageStatus(ulong iRequestID, ErrorCode errorcode, string strText, string strAudioPath, int iDuration, uint sendTime, bool isForbidRoom, int reasonType, ulong forbidEndTime);
        void OnSendMessageStatus(ulong iRequestID, ErrorCode errorcode, uint sendTime, bool isForbidRoom, int reasonType, ulong forbidEndTime);
        void OnRecvMessage(MessageInfoBase message);
        void OnRecvNewMessage(ChatType chatType, string targetID);
        void OnBlockUser(ErrorCode errorcode, string userID, bool block);
        void OnUnBlockAllUser(ErrorCode errorcode);
        void OnGetBlockUsers(ErrorCode errorcode, List<string> userList);
        void OnAccusationResultNotify(AccusationDealResult result, string userID, uint accusationTime);
        void OnGetForbiddenSpeakInfo(ErrorCode errorcode, List<ForbiddenSpeakInfo> forbiddenSpeakList);
        void OnQueryHistoryMessage(ErrorCode errorcode, string targetID, int remain, List<HistoryMsg> messageList);
        void OnQueryRoomHistoryMessageFromServer(ErrorCode errorcode, string roomID, int remain, List<MessageInfoBase> messageList);
        void OnStopAudioSpeechStatus(ErrorCode errorcode, ulong iRequestID, string strDownloadURL, int iDuration, int iFileSize, string strLocalPath, string strText);
        void OnGetRecognizeSpeechText(ulong iRequestID, ErrorCode errorcode, string text);
        void OnRecordVolume(int volume);
    }

    public interface DownloadListen
    {
        void OnDownload(ErrorCode errorcode, MessageInfoBase message, string strSavePath);
        void OnDownloadByUrl(ErrorCode errorcode, string strFromUrl, string strSavePath);
    }

    public interface ContactListen
    {
        void OnGetContact(List<ContactsSessionInfo> contactLists);
        void OnGetUserInfo(ErrorCode code, string userID, IMUserInfo userInfo);
        void OnQueryUserStatus(ErrorCode code, string userID, UserStatus status);
    }

    public interface NoticeListen
    {
        void OnRecvNotice(Notice notice);
        void OnCancelNotice(ulong noticeID, string channelID);
    }
}
