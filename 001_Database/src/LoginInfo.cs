/*
 * Holds login session state: the chosen login server, the server and player lists, the game server
 * identity and line, reconnect data, and the flags that steer auto-login and role selection.
 * ClearData resets most of it. PlatformUserInfo parses the account string the platform returns.
 */
using System;
using System.Collections.Generic;
using Common;
using Network.Messages;

public class ReConnectGameServerData
{
    public ulong accountID;
    public ulong roleID;
    public string key;
    public int protocolVer;
}
public class LoginInfo  
{
    public string userID {
        set { m_userID = value; }
        // The getter always reloads from LoginLogic's platformUserInfo, so a value set earlier is
        // overwritten. If that lookup throws, the field becomes empty and both the exception and
        // the empty result are logged.
        get
        {
            try
            {
                m_userID = Singleton<LoginLogic>.Instance.platformUserInfo.m_userID;
                return m_userID;
            }
            catch (Exception e)
            {
                LoginLogic.LogToFile(string.Format("Get userID Exception : [{0}]", e.ToString()));
            }
            m_userID = String.Empty;
            LoginLogic.LogToFile("Cant not get userID, it is NULL or EMPTY");
            return m_userID;
        }
    }

	public GameLauncher.ServerListLauncher.LSInfo selectedLSInfo;

	//记录服务器列表
	public LS2U_GameLineServerList gameServerList;

	//关于角色创建和进入
    public GS2U_UserPlayerList tempUserPlayerList;

	public ulong accountID;

    public string identity = null;
    public string identity_last = null;
    public string GSLineID = null;
    public string GSLineID_last = null;
    private string m_userID = string.Empty;
	private string m_loginAccount = string.Empty;
	public string accountName = string.Empty;
    public bool currentLoginServerCensor = false;
    public ReConnectGameServerData reConnData_GS = new ReConnectGameServerData();
    private bool m_isReConnToGS = false;
    private bool m_isChangeGSLine = false;

	public int m_CurLineIndex = -1;

	public ChangeLineType m_ChangeType = ChangeLineType.CHANGELINENULL;

	public bool m_isDeceitWorld = false;

    public bool areaInfoInited = false;

    public List<int> m_LineIndex=null;

    public bool autoLogin = false;

    public bool useDefaultServer = false;

    public bool isSelRole = false;
    public List<int[]> m_localPicNoticeVersion = null;
    public List<Network.Messages.Picture_notice> m_picNotice = null;
    /// <summary>
    /// isChangeGSLine and isReConnToGS exclude each other: setting either one true clears the
    /// other, while setting one false leaves the other as it is.
    /// </summary>
    public bool isChangeGSLine
    {
        get { return m_isChangeGSLine; }
        set
        {
            m_isChangeGSLine = value;
            if (m_isChangeGSLine == true) m_isReConnToGS = false;
        }
    }

    public bool isReConnToGS
    {
        get { return m_isReConnToGS; }
        set
        {
            m_isReConnToGS = value;
            if (m_isReConnToGS == true) m_isChangeGSLine = false;
        }
    }

    public void SyncLoginGSData(string curIdentity, string curGSLineID)
    {
        // The current values shift into the _last fields. InverseLoginGSData swaps them back, so
        // calling it twice restores the original pair.
        identity_last = identity;
        identity = curIdentity;
        GSLineID_last = GSLineID;
        GSLineID = curGSLineID;
    }

    public void InverseLoginGSData()
    {
        string temp = identity;
        identity = identity_last;
        identity_last = temp;

        temp = GSLineID;
        GSLineID = GSLineID_last;
        GSLineID_last = temp;
    }

	public void ClearData()
	{
		gameServerList = null;
		tempUserPlayerList = null;
		currentLoginServerCensor = false;
		m_isReConnToGS = false;
		m_isChangeGSLine = false;
        if (m_LineIndex != null)
        {
            m_LineIndex.Clear();
            m_LineIndex = null;
        }

		m_ChangeType = ChangeLineType.CHANGELINENULL;
	    areaInfoInited = false;

        // autoLogin is reset only when isSelRole is false, so a return to role selection keeps it.
        // accountID, the identities and the reconnect data are not cleared here.
        if (!isSelRole)
        {
            autoLogin = false;
            isSelRole = false;
        }
	}
}


public class PlatformUserInfo
{
    public string m_userID;
    public string m_userName;
    public string m_token;
    public string m_sessionID;

    public void Clear()
    {
        m_userID = "";
        m_userName = "";
        m_token = "";
        m_sessionID = "";
    }

    public void Set(string info, bool isPc)
    {
        Clear();
        if (isPc)
        {
            m_userID = info;
            m_userName = info;
        }
        else
        {
            try
            {
                // 兼容移动平台返回的新的分组规则
                string[] infos = info.Split(';');
                // Mobile info is split on ';' into token, user id and name: "a;b;c" gives token
                // "a", id "b" and name "c". Missing parts stay empty, and a null info throws into
                // the catch, leaving every field empty from Clear.
                m_userID = infos.Length > 1 ? infos[1] : "";
                m_userName = infos.Length > 2 ? infos[2] : "";
                m_token = infos.Length > 0 ? infos[0] : "";
                m_sessionID = "";
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.Log("Parse platform account:{0}; info error: ",info, ex.ToString());
                LogUploader.LogHandler("Exception", string.Format("Parse platform account:{0}; \ninfo error:{1} ", info, ex.ToString()), UnityEngine.LogType.Exception);
            }
        }
    }
}
