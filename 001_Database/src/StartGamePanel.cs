/*
 * Login start screen. It loads the logo texture asynchronously, shows the resource and client
 * version labels, places the start button, and lets the player toggle a background-download
 * preference kept in PlayerPrefs. A notice button reloads the downloaded notice text and shows it
 * in the notice panel. OnUIResLoaded caches the widgets, wires the handlers, logs the Preload
 * checkpoint, and schedules StartGameBtnHandler after 0.1 seconds, so platform login starts
 * without a tap. OnStart shows the checkbox only when the next resource update is possible and
 * syncs its checkmark with the stored preference.
 */
using UnityEngine;
using Common.CommonHelper;
using Common;
using System;
using Daily;
using Config;

public class StartGamePanel : UIScene
{
    static bool isFirstOpen = true;
    //动画
    public static float sunSpeed = 0.5f;
    GameObject m_btnSwitchAccount = null;
    GameObject m_startGameBtn = null;
    GameObject m_gameResVersion_Label = null;
    GameObject m_gameVersion_Label = null;
    //进入游戏Logo
    GameObject m_gameLog;
    UITexture m_texLoginSun;
    Transform m_anualUpdateBtn = null;
    Transform m_setAutoBGDownloadCheckBox = null;
    GameObject m_checkConfirmUI = null;

    GameObject m_StartGamePanel_CenterAnchor_GameMark_GameObject = null;
    Transform m_StartGamePanel_CenterAnchor_GameMark_Transform = null;
    UISprite m_StartGamePanel_CenterAnchor_GameMark_UISprite = null;
    /// <summary>
    /// PlayerPrefs key for the background-download preference. ENABLE (1) and DISABLE (0) are its
    /// only written values, and DISABLE is the default when the key is absent.
    /// </summary>
    public const string PLAYER_PREFS_ENABLE_BG_DOWNLOAD = "EnableBGDownload";
    public const int ENABLE = 1;
    public const int DISABLE = 0;
    public static StartGamePanel Open()
    {
        StartGamePanel m = UIManager.Instance.FindUISceneByType<StartGamePanel>();
        if (m == null)
        {
            m = UIManager.Instance.OpenScene<StartGamePanel>("UI/Panel/LoginProccessPanel/StartGamePanel");

        }
        else
        {
            m.gameObject.SetActive(true);
        }
        return m;
    }

    public static void Close()
    {
        StartGamePanel m = UIManager.Instance.FindUISceneByType<StartGamePanel>();
        if (m != null)
        {
            UIManager.Instance.CloseScene(m);
        }
    }

    protected override void OnUIResLoaded()
    {
        m_gameLog = rootTransform.FindChild("CenterAnchor/GameLog").gameObject;
        if (m_gameLog != null)
        {
           
            UITexture Logotexture = m_gameLog.GetComponent<UITexture>();
            // In the callback, the loaded texture is kept in m_dynaUsedTextures and assigned only
            // when both the texture and the target exist. Otherwise it is unloaded.
            TextureLoader.AsyncLoadTexture("Textures/login/logo", delegate(UnityEngine.Object texture)
           {
               Texture2D cache = texture as Texture2D;
               if (texture != null && Logotexture != null)
               {
                   m_dynaUsedTextures.Add(cache);
                   Logotexture.mainTexture = cache;
               }
               else
               {
                   TextureLoader.UnloadTexture(ref cache);
               }
           });
        }
        m_startGameBtn = rootTransform.FindChild("BottomAnchor/StartGameBtn").gameObject;
        m_gameResVersion_Label = rootTransform.FindChild("BottomRightAnchor/GameResVersion_Label").gameObject;
        m_gameVersion_Label = rootTransform.FindChild("BottomRightAnchor/GameVersion_Label").gameObject;

        // The manual update button is hidden here and again in OnStart.
        m_anualUpdateBtn = rootTransform.FindChild("BottomLeftAnchor/ManualUpdateBtn");
        if (m_anualUpdateBtn != null)
        {
            m_anualUpdateBtn.gameObject.SetActive(false);
        }

        m_setAutoBGDownloadCheckBox = rootTransform.FindChild("checkboxanchor/setautoupdata");
        m_checkConfirmUI = rootTransform.FindChild("checkboxanchor/setautoupdata/setautoupdata_OK").gameObject;
        var tran = this.rootTransform;
        m_StartGamePanel_CenterAnchor_GameMark_Transform = tran.FindChild("CenterAnchor/GameMark");


        if (m_StartGamePanel_CenterAnchor_GameMark_Transform != null)
        {
            m_StartGamePanel_CenterAnchor_GameMark_GameObject = m_StartGamePanel_CenterAnchor_GameMark_Transform.gameObject;
            m_StartGamePanel_CenterAnchor_GameMark_UISprite = m_StartGamePanel_CenterAnchor_GameMark_Transform.GetComponent<UISprite>();
        }
        // These calls come after the lookups above because they write to the cached version
        // labels, the game mark and the manual update button.
        InitPanelObj();
        InitPanelFunc();
        InitPanelFonts();

        Transform noticeTransform = rootTransform.FindChild("TopRight/Notice");
        if (noticeTransform != null)
        {
       
            UIEventListener.Get(noticeTransform.gameObject).onClick = delegate(GameObject go)
            {
                StartGameNoticePanel m_startGameNoticePanel = StartGameNoticePanel.Open(false);
           
                Singleton<GameNoticeData>.Instance.ReadDownLoadedLoginNoticeText(GameNoticeData.noticeMessage);
                string content = GameNoticeData.startGameNoticeMessage;

                m_startGameNoticePanel.ShowContent(content);
            };
        }
       
        InitBoxCollider();
       
        UIEventListener.Get(m_startGameBtn).onClick += StartGameBtnHandler;

        PlatformInterface.LogMark(BILogCheckPointID.Preload);
        // The timer calls the same handler as the button with a null object, which the handler
        // does not read. It can therefore run both automatically and on a click.
        TimerUtil.SetTimeOut(0.1f, () => StartGameBtnHandler(null));
    }

    protected override void OnStart()
    {
        base.OnStart();
        //初始化，检查一下，更新部分是否完成, 有没有资源更新
        if (m_anualUpdateBtn != null)
        {
            m_anualUpdateBtn.gameObject.SetActive(false);
        }
        if (m_setAutoBGDownloadCheckBox != null)
        {
            // The checkbox is visible only when ResourcePatch.canUpdateToNextRes returns true.
            m_setAutoBGDownloadCheckBox.gameObject.SetActive(ResourcePatch.canUpdateToNextRes());
        }
        setCheckBoxUI(PlayerPrefs.GetInt(StartGamePanel.PLAYER_PREFS_ENABLE_BG_DOWNLOAD, StartGamePanel.DISABLE));
    }
    
    public override void OnUpdate()
    {
    }
    void InitPanelObj()
    {
        InitBoxCollider();
        // Version labels are prefixed "GV" for the resource version and "CV" for the app version.
        string resVersion = "GV " + Singleton<LocalVersion>.Instance.resVersion;
        WriteLabel(m_gameResVersion_Label, resVersion);

        string appVersion = "CV " + Singleton<LocalVersion>.Instance.appVersion;
        WriteLabel(m_gameVersion_Label, appVersion);

        if (m_StartGamePanel_CenterAnchor_GameMark_GameObject != null)
        {
            m_StartGamePanel_CenterAnchor_GameMark_GameObject.SetActive(false);
        }
    }

    void btnSwitchAccountHandler(GameObject go)
    {
        PlatformInterface.Logout();
    }

    void InitPanelFunc()
    {
        if (m_anualUpdateBtn != null)
        {
            // Clearing to null before adding the handler keeps repeated calls from stacking
            // duplicate handlers.
            UIEventListener.Get(m_anualUpdateBtn.gameObject).onClick = null;
            UIEventListener.Get(m_anualUpdateBtn.gameObject).onClick += ResourcePatch.checkWhetherCanUpdateToNextRes;
        }
        if (m_setAutoBGDownloadCheckBox != null)
        {
            UIEventListener.Get(m_setAutoBGDownloadCheckBox.gameObject).onClick = null;
            UIEventListener.Get(m_setAutoBGDownloadCheckBox.gameObject).onClick += setAutoBGDownloadRes;
        }
    }

    public void setAutoBGDownloadRes(GameObject go)
    {
        // Flips the stored preference. A stored 0 becomes 1 and any other value becomes 0, and the
        // checkmark is updated to match.
        int state = PlayerPrefs.GetInt(StartGamePanel.PLAYER_PREFS_ENABLE_BG_DOWNLOAD, StartGamePanel.DISABLE);
        if (state == StartGamePanel.DISABLE)
        {
            state = ENABLE;
        }
        else
        {
            state = DISABLE;
        }
        PlayerPrefs.SetInt(StartGamePanel.PLAYER_PREFS_ENABLE_BG_DOWNLOAD, state);
        setCheckBoxUI(state);
    }

    void InitPanelFonts()
    {
        if (m_anualUpdateBtn != null)
        {
            UIHelps.WriteLabel(m_anualUpdateBtn.gameObject, "ManualUpdate_Label", Locale.TextManager.GetText_S(Locale.TextDef.manualupdate_update));

        }
    }
    void InitBoxCollider()
    {

        float manualHeight = UIManager.Instance.root.GetComponent<UIRoot>().manualHeight;
        var tearscale = UIHelps.activeScale;
        if (m_startGameBtn != null)
        {
            // Places the start button at 20% of the UIRoot manual height. For example, a height of
            // 720 gives y = 144. Calling this more than once gives the same position.
            float startPosY = manualHeight * 0.20f;
            m_startGameBtn.transform.localPosition = new Vector3(0, startPosY, 0);
        }
    }
    void setCheckBoxUI(int value)
    {
        // Returns quietly when the confirm mark was not found.
        if ( m_checkConfirmUI == null)
        {
            return;
        }
        // The checkmark shows only when the value equals ENABLE exactly.
        m_checkConfirmUI.SetActive(value == ENABLE);
    }
    void StartGameBtnHandler(GameObject go)
    {
        // Starts the platform login, releases LoginLogic's data, then logs the Proceed checkpoint.
        GameLoginModule.DoPlatFormLogin();
        
        Singleton<LoginLogic>.Instance.ReleaseData();

        PlatformInterface.LogMark(BILogCheckPointID.Proceed);
    }

    void ClosePanel(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
    void WriteLabel(GameObject go, string text)
    {
        UIHelps.WriteLabel(go, text);
    }
}
