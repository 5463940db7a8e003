/*
 * Declares microphone status codes and the listener interfaces that receive results for login and
 * logout, audio playback completion and microphone status, and location updates, nearby objects
 * and distances; every result callback except logout and microphone status carries an ErrorCode.
 */
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace YIMEngine
{
	//语音枚举类型
	public enum AudioDeviceStatus
	{
		STATUS_AVAILABLE =			0,   //可以使用麦克风
		STATUS_NO_AUTHORITY =		1,   //麦克风权限被关闭
		STATUS_MUTE =				2,   //未接入麦克风设备
        STATUS_UNAVAILABLE = 3,   //麦克风设备异常
	}

	//登陆消息事件回调类
	public interface LoginListen
	{
		void OnLogin(ErrorCode errorcode, string strYouMeID);

		void OnLogout();
	}
	//语音播放及录音 状态回调
	public interface AudioPlayListen
	{
		//AudioPlayListen互斥，录音，语音播放在同一时间只能进行一种操作
		void OnPlayCompletion(ErrorCode errorcode, string path);

		//report microphone device status.
		void OnGetMicrophoneStatus(AudioDeviceStatus status);
	}
    //位置信息监听接口
    public interface LocationListen
    {
        void OnUpdateLocation(ErrorCode errorcode, GeographyLocation location);

        /// <summary>
        /// The distance range is given as startDistance and endDistance, both unsigned.
        /// </summary>
        void OnGetNearbyObjects(ErrorCode errorcode, List<RelativeLocation> neighbourList, uint startDistance, uint endDistance);

        void OnGetDistance(ErrorCode errorcode, string userID, uint distance);
    }
}
