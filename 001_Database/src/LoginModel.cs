/*
 * Drives a two-stage login: connect to a login server (LS), log in, get a game server line,
 * connect to that game server (GS), log in again and deliver the account's role list. AsyncLogin
 * registers message handlers and starts a coroutine; each connect or server reply then triggers
 * the next step through OnConnectedToLS, OnMessage overloads and OnConnectedToGS. The singleton's
 * fields carry state across steps, such as the LS login result used for the GS login. Every path
 * ends in OnProgressFinish, which resets the in-login flag so another AsyncLogin can start.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Locale;
using UnityEngine;
using Common;
using Network;
using Network.Messages;


public class LoginModel
{
	#region override

	protected delegate void OnConnected();
	
	public delegate void OnGetRoleCallback(Network.Messages.GS2U_UserPlayerList playerList);
	
	#endregion


	#region external interface

	private static LoginModel s_instance = null;
	/// <summary>
	/// Lazily creates the single shared instance on first access.
	/// </summary>
	public static LoginModel model
	{
		get
		{
			if (s_instance == null) s_instance = new LoginModel();
			return s_instance;
		}
	}
	
    /// <summary>
    /// Forwards to AsyncLogin; the callback receives the role list when the GS replies.
    /// </summary>
    public void AsyncRequestRoles(ServerInfo info, OnGetRoleCallback call)
    {
        AsyncLogin(info, call);
    }

	public void AsyncLogin(ServerInfo info, OnGetRoleCallback callback)
	{
		// Rejects a second call while a login is running and a null server, in both cases only
		// logging and never invoking the callback.
		if (m_isInLoin) { Log("AsyncLogin failed , login in process."); return; }
		if (info == null) { Log("AsyncLogin failed , ServerInfo is null."); return; }
		
		// Clears a previous Interupt so the new attempt's checks start clean.
		m_interupted = false;
		m_isInLoin = true;
		m_curServer = info;
		m_call = callback;

        // Shows socket error popups only while a login runs; OnProgressFinish unhooks it.
        Singleton<LoginLogic>.Instance.onNetStatusChanged = OnNetStateChanged;

		Disconnect();
		// Handlers are registered before connecting so the first LS reply is dispatched here.
		RegisterMsg();
        Common.Root.coro.StartCoroutine(WaitForConnect(info.ip, info.port, OnConnectedToLS));
		Log(string.Format("AsyncLogin started , ServerInfo:{0}:{1}.", info.ip, info.port));
	}

	/// <summary>
	/// Unregisters handlers so later server replies are ignored, and sets the flag that
	/// WaitForConnect and the Send methods check before ending the attempt through TerminalProcess.
	/// </summary>
	public void Interupt()
	{
		UnRegisterMsg();
		m_call = null;
		m_curServer = null;
		m_isInLoin = false;
		m_interupted = true;
	}

	#endregion

	#region private members

	/// <summary>
	/// Success callback; it is invoked only when the GS role list arrives, never on failure.
	/// </summary>
	private OnGetRoleCallback m_call = null;
	private NetMessageReg m_reg = null;
    private ServerInfo m_curServer = null;
    /// <summary>
    /// True from AsyncLogin until OnProgressFinish; guards against overlapping logins.
    /// </summary>
    private bool m_isInLoin = false;
	private bool m_interupted = false;

	/// <summary>
	/// Buffers this attempt's log lines; OnProgressFinish writes them to the log file in one block
	/// and empties the buffer.
	/// </summary>
	private StringBuilder m_logs = new StringBuilder();

    /// <summary>
    /// Kept from the LS reply; its account ID and identity are reused for the GS login and stored
    /// in the login info.
    /// </summary>
    private LS2U_LoginResult m_loginResult = null;
    /// <summary>
    /// The game server line chosen from the LS list; its line ID is saved as the last one used.
    /// </summary>
    private GameServerInfo m_gsInfo = null;

	
	private void RegisterMsg()
	{
		m_reg = new NetMessageReg(
			NetMessageReg.Bind<LS2U_LoginResult>(OnMessage),
			NetMessageReg.Bind<LS2U_LoginQue>(OnMessage),
			NetMessageReg.Bind<LS2U_GameLineServerList>(OnMessage),
			NetMessageReg.Bind<GS2U_MsgBoxTips>(OnMessage),
			NetMessageReg.Bind<GS2U_UserPlayerList>(OnMessage)
		);
	}
	
	private void UnRegisterMsg()
	{
		if (m_reg != null) m_reg.Dispose();
		m_reg = null;
	}


    /// <summary>
    /// Any status other than Connecting or Connected, such as a drop mid-login, shows a socket
    /// error message with a confirm button.
    /// </summary>
    private void OnNetStateChanged(SocketClient.Status state)
    {
        if (state != SocketClient.Status.Connecting &&
            state != SocketClient.Status.Connected)
        {
            var button = new ButtonInformation();
            button.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                MsgType.SystemMsg,
                TextManager.GetText_S(TextDef.login_socketError),
                button);
        }
    }

	/// <summary>
	/// Empties the receive queue, then closes the connection; used before the LS connect and on
	/// every failed finish.
	/// </summary>
	private void Disconnect()
	{
		Log("Disconnect ");
		Networker.Instance.ClearRecvQueue();
		Networker.Instance.Disconnect();
	}
	
	/// <summary>
	/// Ends the attempt as a failure.
	/// </summary>
	private void TerminalProcess()
	{
		OnProgressFinish(null);
	}

    /// <summary>
    /// A null msg means failure and a non-null one means success; the cleanup after the try/catch
    /// runs either way, even if the success branch throws.
    /// </summary>
    private void OnProgressFinish(GS2U_UserPlayerList msg)
	{
        Log(string.Format("OnProgressFinish {0}", msg == null ? "NULL" : ""));

        try
        {
            // Failure: drop the connection and blank the account ID, identity and selected LS in
            // the shared login info.
            if (msg == null)
            {
                Disconnect();
                Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor = false;
                Singleton<LoginLogic>.Instance.loginInfo.accountID = 0;
                Singleton<LoginLogic>.Instance.loginInfo.identity = "";
                Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = null;
            }
            else
            {
                Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor = m_curServer.censorMark;
                Singleton<LoginLogic>.Instance.loginInfo.accountID = m_loginResult.m_accountID;
                Singleton<LoginLogic>.Instance.loginInfo.identity = m_loginResult.m_identity;
                Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = m_curServer.lsInfo;

                // Remembers the line, LS address, port, ID and server name so they can be read
                // back on a later start.
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, m_gsInfo.m_lineid.ToString());
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSIP, m_curServer.ip);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSPort, m_curServer.port);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSID, m_curServer.serverid);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_CurServerName, m_curServer.name);
                Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList = msg;

                // Collects one role ID per entry; a null m_info gives an empty list.
                List<UInt64> roleids = new List<UInt64>();
                if (msg.m_info != null)
                {
                    for (int i = 0; i < msg.m_info.Count; i++)
                    {
                        roleids.Add(msg.m_info[i].m_roleID);
                    }
                }

                LoginModuleEx.OnLogin(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.iserverid, roleids);

                PlatformInterface.LoginEvent(m_curServer.serverid);
				
                if (m_call != null)
                {
					m_call(msg);
				}
			}
        }
        catch (Exception e)
        {
            // An exception is logged and reported; the callback may then not have run, but the
            // state below is still reset.
            ULogFile.sharedInstance.Log("OnProgressFinish with exception: {0}", e.ToString());
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(e));
		}
		
		UnRegisterMsg();
		m_call = null;
        m_curServer = null;
        m_isInLoin = false;
        // m_interupted is not cleared here; the next AsyncLogin clears it.
        Singleton<LoginLogic>.Instance.onNetStatusChanged = null;
        ULogFile.sharedInstance.Log(m_logs.ToString());
		m_logs.Remove(0, m_logs.Length);
	}
	
	#endregion


	#region connection loop with ls gs

	/// <summary>
	/// Called by WaitForConnect once connecting has ended; anything but Connected ends the login.
	/// </summary>
	private void OnConnectedToLS()
	{
		SocketClient.Status status = Networker.Instance.status;
        if (status == SocketClient.Status.Connected)
        {
            SendLoginLSRequest();
        }
        else
        {
            OnProgressFinish(null);
        }
		Log(string.Format("OnConnectedToLS callback =>{0}", status));
	}

	private void OnConnectedToGS()
	{
		SocketClient.Status status = Networker.Instance.status;
		Log(string.Format("OnConnectedToGS callback =>{0}", status));
		if (status == SocketClient.Status.Connected)
		{
            SendLoginGsRequest();
		}
		else
		{
            OnProgressFinish(null);
		}
	}
	
	/// <summary>
	/// Shared by the LS and GS stages: starts an async connect, polls once per frame while the
	/// status stays Connecting, then runs call, which reads the status itself to decide success.
	/// </summary>
	private IEnumerator WaitForConnect(string ip, int port, OnConnected call)
	{
        if (m_interupted)
            TerminalProcess();


		Networker.Instance.m_ip = ip;
		Networker.Instance.m_port = port;
        Networker.Instance.AsyncConnect();

		while(!Networker.Instance.isConnected && Networker.Instance.status == SocketClient.Status.Connecting)
		{
			// An Interupt during the wait ends the login and stops polling.
			if(m_interupted)
			{
				TerminalProcess();
				break;
			}
			yield return new WaitForEndOfFrame();
		}

        if(call != null)
		{
			call();
		}
	}


    /// <summary>
    /// Turns a version string into an int: "12" gives 12; "1.2.3" fails the first parse, becomes
    /// "123" and gives 123; "abc" gives defaultValue.
    /// </summary>
    public int VersionStructToDigital(string versionData, int defaultValue)
    {
        int value;
        if (int.TryParse(versionData, out value))
            return value;

        if (int.TryParse(versionData.Replace(".", ""), out value))
            return value;

        return defaultValue;
    }

	private void SendLoginLSRequest()
	{
		if (m_interupted)
		{
			TerminalProcess();
			return;
		}

		try
		{
			PlatformUserInfo info = Singleton<LoginLogic>.Instance.platformUserInfo;
			Singleton<LoginLogic>.Instance.loginInfo.accountName = info.m_userName;
			// Saves an empty string in place of a null user name.
			PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_Account, info.m_userName != null ? info.m_userName : "");
			
			var deviceId = PlatformHelper.SoftID.id;
			TestinCrashHelper.SetUserInfo(deviceId);

			U2LS_Login_Normal msg = new U2LS_Login_Normal();

            msg.m_platformAccount = info.m_userID;
			msg.m_platformName = PlatformInterface.GetPlatformName() ?? string.Empty;
			msg.m_platformNickName = info.m_userName;
			msg.m_deviceId = deviceId;
			msg.m_imei = PlatformHelper.MacInfoPlugin.GetDeviceImie() ?? string.Empty;
			msg.m_idfa = PlatformHelper.MacInfoPlugin.GetDeviceIdfa() ?? string.Empty;
			msg.m_mac = PlatformHelper.MacInfoPlugin.GetDeviceMac() ?? string.Empty;
			// The access token and client ID go into a JSON object string built by concatenation.
			msg.m_extParam = "{\"AccessToken\":\"" + info.m_token + "\",\"SelrifenCilentID\":\"" + PlatformInterface.GetClientId() + "\"}";
            msg.m_versionRes = VersionStructToDigital(Singleton<LocalVersion>.Instance.resVersion, 1);
            msg.m_versionExe = VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 43);

            msg.m_versionGame = VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 1);
			msg.m_versionPro = 894;
			msg.m_versionPackageHash = Application.bundleIdentifier.GetHashCode();

			long ticks = DateTime.Now.Ticks;
            msg.m_time = ticks;
            // The signature is the MD5 of token + ticks + deviceId, as bytes in the platform
            // default encoding, written as lowercase hex without dashes, 32 characters; the same
            // ticks are sent in m_time.
            string strTmp = info.m_token + ticks + deviceId;
            byte[] dataTmp = System.Text.Encoding.Default.GetBytes(strTmp);
		    var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            msg.m_sign = BitConverter.ToString(md5.ComputeHash(dataTmp)).Replace("-", string.Empty).ToLower();
			bool sendmsg = Networker.Instance.SendMessage(msg);
			Log(string.Format("SendLoginLSRequest =>{0}, {1}, {2}", info.m_userID, info.m_userName, sendmsg));
		}
	    catch(Exception e)
						{
			Log(string.Format("Request Login LS Exception : error[{0}] --> ", e.ToString()));
			TerminalProcess();
		}
	}
	
	/// <summary>
	/// Asks the LS for its game server lines; the reply reaches OnMessage(LS2U_GameLineServerList).
	/// </summary>
	private void SendRequestGSLine()
	{
		if (m_interupted)
		{
			TerminalProcess();
			return;
		}
		U2LS_RequestGSLine msg = new U2LS_RequestGSLine();
		bool send = Networker.Instance.SendMessage(msg);
		Log(string.Format("LS2U_LSendRequestGSLineoginResult :{0}", send));
	}
	
	private void SendLoginGsRequest()
	{
		if (m_interupted)
		{
			TerminalProcess();
			return;
		}
		U2GS_RequestLogin msg = new U2GS_RequestLogin();
		msg.m_protocolVer = 894;
		// Needs m_loginResult from the LS reply; the GS answers with the role list or a message
		// box tip.
		msg.m_accountID = m_loginResult.m_accountID;
		msg.m_key = m_loginResult.m_identity;
		bool send = Networker.Instance.SendMessage(msg);
		Log(string.Format("U2GS_RequestLogin :{0}", send));
	}

	
	#endregion

	#region message handler
	
	/// <summary>
	/// A success with no server text goes straight on to the line request; any other reply waits in
	/// a popup for the user.
	/// </summary>
	private void OnMessage(LS2U_LoginResult msg)
	{
		string loginMsg = Database.Cfgserverstrings.Localize(msg.m_msg);
        m_loginResult = msg;


		Login_LS_Result result = (Login_LS_Result)msg.m_result;
		Log(string.Format("LS2U_LoginResult : error[{0}] --> {1}, localize{2}", result, msg.m_msg, loginMsg));
		
		int definedHeader = 0;
		switch (result)
		{
		case Login_LS_Result.LoginResultSucc:
			definedHeader = 14161;
			break;
		case Login_LS_Result.LoginResultSearchFail:
			definedHeader = 14221;
			break;
		case Login_LS_Result.LoginResultAccountDenied:
			definedHeader = 14159;
			break;
		case Login_LS_Result.LoginResultDeviceDenied:
			definedHeader = 14174;
			break;
		case Login_LS_Result.LoginResultServerMaintain:
			definedHeader = 14212;
			break;
		case Login_LS_Result.LoginResultDbErr:
			definedHeader = 14172;
			break;
		default:
			definedHeader = 14128;
			break;
		}

		// Only here does the flow continue without user input.
		if (string.IsNullOrEmpty(loginMsg) && result == Login_LS_Result.LoginResultSucc)
		{
			SendRequestGSLine();
			return;
		}

		// Header text, then the numeric result code, a line break and the localized server text.
		string message = string.Format("{0}{1}\r\n{2}", Locale.TextManager.GetText_S(definedHeader), msg.m_result, loginMsg);

		ButtonInformation cancel = new ButtonInformation();
		cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
		// Cancel ends the login as a failure; on a failed result it is the only way the attempt
		// ends.
		cancel.buttonDelegate = (go) =>
		{
			OnProgressFinish(null);
		};

		// A success with server text offers a Continue button that resumes the line request.
		if (result == Login_LS_Result.LoginResultSucc)
		{
			ButtonInformation confirm = new ButtonInformation();
			confirm.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_hunt_continue);
			confirm.buttonDelegate = (go) =>
			{
				SendRequestGSLine();
			};
			Singleton<SinglePanelMgr>.Instance.MessagePanel(
				MsgType.SystemMsg,
				message,
				confirm,
				cancel,
				0,
				MsgPriority.Low,
				true);
		}
		else
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(
				MsgType.SystemMsg,
				message,
				cancel);
		}
	}
	
	/// <summary>
	/// Replaces any open message box with the queue position; its button abandons the login.
	/// </summary>
	private void OnMessage(LS2U_LoginQue msg)
	{
		Log(string.Format("LS2U_LoginQue : {0}", msg.m_currentNumber));
		Common.CommonHelper.UIHelps.CloseOpenedUIPanel<MessageBoxPanel>();
		LeveledMessageBox.Get(588, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.login_queueToLoginLS), msg.m_currentNumber), Locale.TextManager.GetText_S(Locale.TextDef.D_4),
			delegate (UnityEngine.GameObject _go) { 	OnProgressFinish(null); });
	}
	
	private void OnMessage(LS2U_GameLineServerList msg)
	{
		Log("LS2U_GameLineServerList");
		if (msg != null)
		{
            // Reset before the scan so a line from an earlier attempt is never reused.
            m_gsInfo = null;
			for (int i = 0; i < msg.m_gameServers.Count; i++)
			{
				GameServerInfo gs = msg.m_gameServers[i];
				GameServer_State state = (GameServer_State)gs.m_state;
				// Picks the first line not in any of the three excluded states: if the first line
				// is closed and the second is in none of them, the second is used.
				if (state != GameServer_State.GameServer_State_ForbidLogin &&
				    state != GameServer_State.GameServer_State_Closed &&
				    state != GameServer_State.GameServer_State_SpecCanVisable)
				{
					m_gsInfo = gs;
					break;
				}
			}

            if (m_gsInfo == null)
			{
				Log("LS2U_GameLineServerList: no game server valid");
				OnProgressFinish(null);
				return;
			}
			
			Common.Root.coro.StartCoroutine(WaitForConnect(m_gsInfo.m_ip, m_gsInfo.m_port, OnConnectedToGS));
		}
	}
	
	/// <summary>
	/// The final step; hands the role list to OnProgressFinish as a success.
	/// </summary>
	private void OnMessage(GS2U_UserPlayerList msg)
	{
		Log("GS2U_UserPlayerList");
		OnProgressFinish(msg);
	}
	
	private void OnMessage(GS2U_MsgBoxTips msg)
	{
		// A non-zero code ends the login as a failure; a zero code is only logged.
		if (msg.m_code != 0)
		{
			OnProgressFinish(null);
		}
		Log("GS2U_MsgBoxTips:" + msg.m_code);
	}
	#endregion

	#region private functions

	/// <summary>
	/// Appends to the buffer with "\n\r" as separator; nothing is written out until
	/// OnProgressFinish.
	/// </summary>
	private void Log(string str)
	{
		m_logs.Append(str);
		m_logs.Append("\n\r");
	}
	#endregion


}
