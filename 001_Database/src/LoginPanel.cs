/*
 * Runs the login screen. On start it finds its inputs, toggle, buttons and labels under the scene
 * root. It fills the account, and optionally the password, from stored player settings, wires the
 * login and register clicks, and sets localized labels. A login click checks the account name,
 * writes the settings back, and passes the account to the shared login logic and server-list
 * loading before closing the panel. The static isFirst flag is shared by every instance, so
 * automatic login from a stored account only fires on the first panel start of the process. Later
 * starts auto-login only when both the role-selection return and auto-login are flagged.
 */
using Common;
using Common.CommonHelper;
using UnityEngine;

public class LoginPanel : UIScene
{
    private GameObject m_loginBtn;

    private UIInput m_inputUsername;
    private UIInput m_inputPassword;
    private UIButton m_registerBtn;

    private string m_userName = string.Empty;
    private string m_passWord = string.Empty;

    private UIToggle m_uiToggle_savePassword;

    private UILabel m_accountText;
    private UILabel m_passWordText;
    private UILabel m_userNameLabel;

    //=============  Script Behaviour Function  =============

    //Static
    static bool isFirst = true;
    public bool bChecking = false;
    /// <summary>
    /// Set by InitPanelObj when a stored account name exists and read by the auto-login check in
    /// OnStart, so InitPanelObj must run before that check.
    /// </summary>
    bool hasLocal;

    protected override void OnStart()
    {
        base.OnStart();

        Transform _rootObj = rootTransform;

        //Object
        m_inputUsername = GetChildComponent<UIInput>("Anchor/Input_UserName");
        m_inputPassword = GetChildComponent<UIInput>("Anchor/Input_Password");
        m_registerBtn = GetChildComponent<UIButton>("Anchor/Button_Register");
        m_loginBtn = GetChild("Anchor/Button_Login");

        m_userNameLabel = UIHelps.GetComponentInChild<UILabel>(_rootObj, "Anchor/Input_UserName/Label");
        m_accountText = UIHelps.GetComponentInChild<UILabel>(_rootObj, "Anchor/Input_UserName/Name_Describle/Label");
        m_passWordText = UIHelps.GetComponentInChild<UILabel>(_rootObj, "Anchor/Input_Password/Password_Describle/Label");
        m_uiToggle_savePassword = GetChildComponent<UIToggle>("Anchor/Auto_Password");

        // Order matters: InitPanelObj sets hasLocal and fills the inputs that the auto-login below
        // reads and saves.
        InitPanelObj();
        InitPanelFunc();
        InitPanelFont();

        if (isFirst)
        {
            // On the first start, a stored account alone is enough to log in at once, even with
            // autoLogin off. The handler gets null because no button object triggered it.
            if (hasLocal || Singleton<LoginLogic>.Instance.loginInfo.autoLogin)
                OnClick_Login(null);
        }
        // On a return from role selection with auto-login on, the flag is cleared before logging
        // in so a later panel start does not fire this branch again.
        if (Singleton<LoginLogic>.Instance.loginInfo.isSelRole && Singleton<LoginLogic>.Instance.loginInfo.autoLogin)
        {
            Singleton<LoginLogic>.Instance.loginInfo.isSelRole = false;
            OnClick_Login(null);
        }
        // Cleared after both checks, so every later instance skips the first-start branch.
        isFirst = false;
    }

    #region customFunc

    protected override void OnPreDestroy()
    {
    }

    /// <summary>
    /// Restores the last account. It restores the last password only when the saved flag string is
    /// exactly "true". Any other non-empty flag unticks the toggle. An empty flag leaves the toggle
    /// as the scene set it.
    /// </summary>
    private void InitPanelObj()
    {
        if (m_inputUsername != null)
        {
            var _fLastLoginAccountName = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_Account);
            if (!string.IsNullOrEmpty(_fLastLoginAccountName))
            {
                hasLocal = true;
                m_inputUsername.value = _fLastLoginAccountName;
            }
        }
        if (m_uiToggle_savePassword != null)
        {
            var _fSavePassword = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_bool_SavePassWord);
            if (!string.IsNullOrEmpty(_fSavePassword))
            {
                if (_fSavePassword == "true")
                {
                    m_uiToggle_savePassword.value = true;
                    if (m_inputPassword != null)
                    {
                        var _fLastLoginPassword = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_PassWord);
                        if (!string.IsNullOrEmpty(_fLastLoginPassword))
                        {
                            m_inputPassword.value = _fLastLoginPassword;
                        }
                    }
                }
                else
                {
                    m_uiToggle_savePassword.value = false;
                }
            }
        }
    }

    public override void OnUpdate()
    {
    }

    /// <summary>
    /// Only wires controls that were found, so a missing button just stays inert.
    /// </summary>
    private void InitPanelFunc()
    {
        if (m_loginBtn != null)
        {
            UIEventListener.Get(m_loginBtn).onClick += OnClick_Login;
        }
        if (m_registerBtn != null)
        {
            UIEventListener.Get(m_registerBtn.gameObject).onClick += OnClick_Register;
        }
    }

    private void InitPanelFont()
    {
        if (m_accountText != null)
        {
            m_accountText.text = Locale.TextManager.GetText_S(Locale.TextDef.login_account);
        }
        if (m_passWordText != null)
        {
            m_passWordText.text = Locale.TextManager.GetText_S(Locale.TextDef.login_password);
        }
    }

    private void OnClick_Register(GameObject go)
    {
    }

    /// <summary>
    /// A non-empty name is saved to settings, set as the platform user, passed to the platform
    /// login, and followed by loading the login server list before the panel closes. An empty or
    /// null name only shows an error box and keeps the panel open.
    /// </summary>
    public void OnClick_Login(GameObject go)
    {
        // Runs before the name check, so it happens on every click, including rejected ones.
        ShowEffectUIController.Instance.Init();

        if (CheckUserNameValid(m_inputUsername.value))
        {
            SavePLayerSettings();
            // Falls back to an empty account when the input is null.
            var _fAccount = m_inputUsername == null ? "" : m_inputUsername.value;
            Singleton<LoginLogic>.Instance.platformUserInfo.Set(_fAccount, true);
            LoginModuleEx.OnPlatformLogin(_fAccount);
            GameLoginModule.DoLoadLoginServerList();

            UIManager.Instance.CloseScene(this, true);
        }
        else
        {
            UserNameCheckFailedMsgBox();
        }
    }

    /// <summary>
    /// The flag is stored as the strings "true" or "false" to match the exact "true" comparison in
    /// InitPanelObj. An unticked toggle also overwrites any saved password with an empty string
    /// when the password input exists.
    /// </summary>
    public void SavePLayerSettings()
    {
        if (m_inputUsername != null)
        {
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_Account, m_inputUsername.value);
        }
        if (m_uiToggle_savePassword != null)
        {
            if (m_uiToggle_savePassword.value == true)
            {
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_bool_SavePassWord, "true");

                if (m_inputPassword != null)
                {
                    PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_PassWord, m_inputPassword.value);
                }
            }
            else
            {
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_bool_SavePassWord, "false");

                if (m_inputPassword != null)
                {
                    PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_PassWord, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Only null or empty fails; a name of spaces such as "  " passes.
    /// </summary>
    private bool CheckUserNameValid(string userName)
    {
        bool retValue = true;

        if (string.IsNullOrEmpty(userName))
        {
            retValue = false;
        }

        return retValue;
    }

    private void UserNameCheckFailedMsgBox()
    {
        // Single button labelled with the localized C_4 text and no callbacks. The second button
        // is left as default(ButtonInformation) and the box is shown at low priority.
        ButtonInformation _fButtonInformation = new ButtonInformation();
        _fButtonInformation.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.C_4);
        _fButtonInformation.buttonFunc = null;
        _fButtonInformation.buttonDelegate = null; ;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(
            MsgType.SystemMsg,
            Locale.TextManager.GetText_S(Locale.TextDef.login_connUncorrectUserName),
            _fButtonInformation,
            default(ButtonInformation),
            0,
            MsgPriority.Low,
            true,
            true);
    }

    /// <summary>
    /// Goes back to the start flow through LoginLogic, then closes this panel. It takes a
    /// GameObject to fit the click-handler signature.
    /// </summary>
    void BackToLSList(GameObject go)
    {
        LoginLogic.QuitToStartGame(null, true, true);
        UIManager.Instance.CloseScene(this, true);
    }

    enum StateControl
    {
        SOCKET_ERROR = -1,
        DEFAULT = 0,
        CONN_LS,
        LOGIN_LS,
        LOGIN_LS_SUCC,
        LOGIN_GS,
    }

    public Common.GameManager.IGameScene gameScene
    {
        get;
        set;
    }
    #endregion
}
