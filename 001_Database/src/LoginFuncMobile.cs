/*
 * Runs the mobile login flow. PlatformLoginPanel opens the platform's own login and shows an
 * authenticating tip. PlatformLogin reads the platform user held by the LoginLogic singleton and
 * builds a U2LS_Login_Normal message from it. The message carries device identifiers, version
 * numbers and an MD5 signature, and is sent through Networker. If anything throws before the send
 * returns, the error is logged and the login step box is closed with a fatal-error message.
 */
using System;
using Common;
using Common.GameManager;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;

public class LoginFuncMobile : LoginFunc
{
   
    /// <summary>
    /// 移动版会调起登录界面.
    /// </summary>
    /// <param name="obj"></param>
    public override void PlatformLoginPanel(object obj = null)
    {
        PlatformInterface.Login();
        // The tip stays while the platform's authentication runs, so the player sees progress.
        LoginLogic.SetShowTips(TextManager.GetText_S(TextDef.login_platformAuthenticate));
    }


    public override void PlatformLogin()
    {
		// Set true only after SendMessage returns, so an exception anywhere before it, including
		// while the message is being built, triggers the fallback in finally.
		bool isOk = false;
		try
		{
            Singleton<LoginLogic>.Instance.IntiPlatformLoginPanelInvolveFuncs();

            PlatformUserInfo user = Singleton<LoginLogic>.Instance.platformUserInfo;
            #region LogRecord
            // A null user ID is saved as an empty string.
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_Account, user.m_userID?? "");
            TestinCrashHelper.SetUserInfo(PlatformHelper.SoftID.id); //Record Account
            #endregion

            
			U2LS_Login_Normal loginMessage = new U2LS_Login_Normal();
			loginMessage.m_platformAccount = user.m_userID;
            loginMessage.m_platformName = PlatformInterface.GetPlatformName() ?? string.Empty;
			loginMessage.m_platformNickName = user.m_userName;
			// The same tick value is part of the signature string below.
			loginMessage.m_time = DateTime.Now.Ticks;
		    loginMessage.m_deviceId = PlatformHelper.SoftID.id;
            loginMessage.m_imei = PlatformHelper.MacInfoPlugin.GetDeviceImie() ?? string.Empty;
            loginMessage.m_idfa = PlatformHelper.MacInfoPlugin.GetDeviceIdfa() ??  string.Empty; 
            loginMessage.m_mac = PlatformHelper.MacInfoPlugin.GetDeviceMac() ??  string.Empty; 
			loginMessage.m_extParam = "{\"AccessToken\":\"" + user.m_token + "\""
				+ ",\"SelrifenCilentID\":\"" + PlatformInterface.GetClientId() + "\"}";

			loginMessage.m_versionRes = LoginFunc.VersionStructToDigital(Singleton<LocalVersion>.Instance.resVersion, 
                1);
            loginMessage.m_versionExe = LoginFunc.VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 
                43);
            loginMessage.m_versionGame = LoginFunc.VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 
                1);
			loginMessage.m_versionPro = 894;
            loginMessage.m_versionPackageHash = UnityEngine.Application.bundleIdentifier.GetHashCode();

            //计算签名
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            // Token, then ticks as decimal text, then device ID. MD5 yields 16 bytes, which become
            // 32 lowercase hex characters once the dashes are removed.
            string m_signStr = user.m_token + loginMessage.m_time + loginMessage.m_deviceId;
            byte[] m_signBytes = System.Text.Encoding.Default.GetBytes(m_signStr == null ? String.Empty : m_signStr);
            loginMessage.m_sign = BitConverter.ToString(md5.ComputeHash(m_signBytes)).Replace("-", String.Empty).ToLower();
            
			Networker.Instance.SendMessage(loginMessage);
			isOk = true;

            // Stored only after the send succeeds.
            Singleton<LoginLogic>.Instance.loginInfo.accountName = user.m_userName;
		}
		catch (Exception e)
		{
            LoginLogic.LogErrorToFile(string.Format("Request Login LS Exception : error[{0}] --> ", e.ToString()));
		}
		finally
		{
            // On failure, a coroutine on LoginLogic stops the login step box and shows the fatal
            // message.
            if (!isOk) 
                Root.coro.StartCoroutine(Singleton<LoginLogic>.Instance.StopLoginStepBox_NoConflict(0.1f,
                                        "Fatal Error! Send U2LS_Login_Normal FAILED", null, true, null));
		}
    }
}
