// Stand-in for the YIM voice and chat SDK (YIMEngine): the result codes, settings and message
// types its callers name. The enums ChatType, AccusationDealResult, AudioDeviceStatus and the
// LoginListen/AudioPlayListen/LocationListen interfaces are declared by the project itself
// (001_Database/src/YIMEngine/).
namespace YIMEngine
{
    public enum ErrorCode
    {
        Success,
        NotInit,
        NotLogin,
        ParamInvalid,
        AlreadyLogin,
        StatusError,        // a recording is already running, or none is
        NotInRoom,          // the room was not joined
        MessageNotFound,
        FileNotExist,
    }

    public enum SpeechLanguage
    {
        SPEECHLANG_TRADITIONAL,
    }

    public enum ServerZone
    {
        HongKong,
    }

    public enum MessageBodyType
    {
        Voice,
    }

    public enum UserStatus
    {
    }

    public class MessageInfoBase
    {
        public ulong RequestID;
        public string SenderID;
        public string ReceiveID;
        public ChatType ChatType;
        public MessageBodyType MessageType;
    }

    public class VoiceMessage : MessageInfoBase
    {
        public string Text;
        public int Duration;
    }

    public class GeographyLocation { }
    public class RelativeLocation { }
    public class IMUserInfo { }
    public class ContactsSessionInfo { }
    public class ForbiddenSpeakInfo { }
    public class HistoryMsg { }
    public class Notice { }

    /// <summary>The SDK's JSON writer; the project only names it in its converter delegates.</summary>
    public class JsonWriter { }
}
