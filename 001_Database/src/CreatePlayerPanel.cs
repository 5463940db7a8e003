/*
 * Runs a character-creation screen in three stages: an intro movie, a picker with six preview
 * models for career and sex, and a customisation page for race, sex, head, body, weapon and name.
 * OnUIResLoaded builds every page and registers the network handlers, and OnUpdate then does the
 * per-frame work for whichever page m_curPage names, plus any camera tween in progress. Choosing a
 * career moves to the customisation page through ResetDIY, which builds a random name, fills the
 * head, body and weapon lists and loads one display model that the camera tweens towards. The
 * shared fields m_selectRace, m_selectSex, m_selectCareer and m_selectHead feed the lists, the
 * model and the creation request. The request's result handler starts entering the game, and the
 * change-map handler prepares the first map load.
 */
using Common;
using GameLogic;
using PelnoTra;
using Locale;
using MMT;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using PelroTo;

public class CreatePlayerPanel : UIScene
{
    /// <summary>
    /// Starting upper bound for random name rows, and the value PanelDestroy restores. With 1,
    /// GetName calls Random.Range(1, 1), which gives 1, so only row 1 can be drawn until ResetDIY
    /// sets the real row count.
    /// </summary>
    private static int m_defaultNameConfNumCount = 1;
    private bool isUseRaceSelectPage;
    /// <summary>
    /// Picks a random sex when a career is chosen without a sex button.
    /// </summary>
    private System.Random m_random = new System.Random();
    private NetMessageReg m_msgReg;
    private Transform m_CGPage;
    private Transform m_DIYPage;
    private Transform m_careerPage;
    /// <summary>
    /// Decides what OnUpdate does each frame: replay the movie, animate the six previews, or
    /// animate the single customisation model.
    /// </summary>
    private CurPage m_curPage;
    private bool m_pageChanged;
    private MobileMovieTexture m_mobileMovieTexture;
    public bool m_playMovie = true;
    /// <summary>
    /// OnUpdate compares the movie's Path with this value to decide whether the replay logic
    /// applies.
    /// </summary>
    private string CG_3 = "Video/loginMovie_3.ogv";
    /// <summary>
    /// Indexed like career_sex: slot 2i holds the Female button of career child i and slot 2i+1 its
    /// Male button.
    /// </summary>
    private GameObject[] m_allCareer_SexButton;
    /// <summary>
    /// Each row is {career id, sex}. Sex 0 pairs with the Female button and female toggle, and sex
    /// 1 with Male. m_allModels, plusModelPath and slots use the same row index, and the row index
    /// divided by 2 gives the career child, so row 3 is career 201, sex 1, child 1.
    /// </summary>
    private int[][] career_sex = new int[][]
    {
        new int[]{101,0}, new int[]{101,1},
        new int[]{201,0}, new int[]{201,1},
        new int[]{301,0}, new int[]{301,1},
    };
    private Transform m_playerListTrans;
    /// <summary>
    /// Preview models, one per career_sex row. A row whose config lacks exactly two showRace values
    /// keeps a null entry.
    /// </summary>
    private PlayerSkinUI[] m_allModels;
    private Transform m_showModelTrans;
    private Transform m_cameraNode;
    private Camera m_sceneCamera;
    private float replayDelta;
    /// <summary>
    /// The camera pose saved at start. CalculateCameraMove tweens back to it when the player
    /// returns to the career page.
    /// </summary>
    private Vector3 m_cameraOriginalPos = Vector3.zero;
    private Vector3 m_cameraOriginalRotation = Vector3.zero;
    private UIToggle m_humanToggle;
    private UIToggle m_spiritToggle;
    private Locale.TextDef[] m_raceName = new Locale.TextDef[]
    {
        TextDef.checkIn_everyTitle,
        TextDef.race_human,
        TextDef.race_spirit,
        TextDef.checkIn_everyTitle,
    };
    /// <summary>
    /// Indexed by m_selectRace in SetCareerInfo: 1 gives the human text and 2 the spirit text.
    /// </summary>
    private Locale.TextDef[] m_raceDescrible = new Locale.TextDef[]
    {
      TextDef.checkIn_everyTitle,
      TextDef.race_des_human,
      TextDef.race_des_spirit,
      TextDef.checkIn_everyTitle,
    };
    /// <summary>
    /// Indexed by race value. Slot 0 holds a new UIToggle so that human sits at 1 and spirit at 2,
    /// matching m_selectRace.
    /// </summary>
    private UIToggle[] m_raceToggles;
    private UIToggle m_maleToggle;
    private UIToggle m_femaleToggle;
    /// <summary>
    /// Indexed by sex value: 0 is the female toggle and 1 the male toggle.
    /// </summary>
    private UIToggle[] m_sexToggles;
    private Transform m_randomNameButton;
    private UIInput m_PlayerNameInput;
    private Transform m_careerInfo;
    private UISprite m_careerIcon;
    private UILabel m_careerName;
    private UILabel m_careerDesc;
    private Transform m_power;
    private Transform m_transfers;
    private UILabel m_raceDescLabel;

    private Transform m_headList;
    private Transform m_bodyList;
    private Transform m_weaponList;
    /// <summary>
    /// Defaults used until a career click sets them from config.
    /// </summary>
    private int m_selectRace = 1;
    private int m_selectSex = 1;
    private int m_selectHead = 1;
    private int m_selectBody = 1;
    private int m_selectWeapon = 1;
    private int m_selectCareer = 101;
    private PlayerSkinUI m_showModel;
    private GameObject m_dragModel;
    private GameObject m_point;
    /// <summary>
    /// Exclusive upper bound passed to Random.Range in GetName. ResetDIY sets it to the name
    /// table's row count.
    /// </summary>
    private int m_nameConfNumCount = m_defaultNameConfNumCount;
    /// <summary>
    /// Extra part for each career_sex row, attached by AddPlusModel to the slot at the same index
    /// in slots. An empty string means no extra part.
    /// </summary>
    private string[] plusModelPath = new string[]{
        "Prefab/role/monster/m_68",
        "",
        "Prefab/role/monster/m_802",
        "VFX/other/vfx_26_119",
        "Prefab/role/monster/m_800",
        "Prefab/role/monster/m_801"
    };
    /// <summary>
    /// Target skin slot for each plusModelPath entry. Index 1 is paired with an empty path, so
    /// AddPlusModel never applies it.
    /// </summary>
    private SkinComponentsType[] slots = new SkinComponentsType[]{
        SkinComponentsType.RightFoot,
        SkinComponentsType.Count,
        SkinComponentsType.LeftFoot,
        SkinComponentsType.RightHand,
        SkinComponentsType.RightHand,
        SkinComponentsType.RightHand
    };
    /// <summary>
    /// Camera speed in local units per second; a tween lasts its distance divided by this.
    /// </summary>
    public float moveSpeed = 12f;
    private GameObject m_InputNormalBg;
    private GameObject m_InputOnSelectBg;
    /// <summary>
    /// Id of the pending random-name timeout, or -1 when none has been set. A new timeout removes
    /// the old one first.
    /// </summary>
    private int romNameTimerId = -1;
    private bool isOpenDevil = false;
    private UIInput m_playerName;
    /// <summary>
    /// Reactivates the panel if an instance is already open; otherwise it loads the prefab, so only
    /// one panel exists at a time.
    /// </summary>
    public static CreatePlayerPanel Open()
    {
        CreatePlayerPanel panel = Common.UIManager.Instance.FindUISceneByType<CreatePlayerPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<CreatePlayerPanel>("UI/Panel/LoginProccessPanel/CreatePlayerPanel") as CreatePlayerPanel;
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    /// <summary>
    /// Closes the panel only if one is open, so calling it twice is harmless.
    /// </summary>
    public static void Close()
    {
        CreatePlayerPanel panel = Common.UIManager.Instance.FindUISceneByType<CreatePlayerPanel>();
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel);
        }
    }

    /// <summary>
    /// The order matters. Messages are registered before the player can send a request.
    /// InitCareerPanel sets m_sceneCamera, which CGFinished and OnUpdate use. InitDIYPanel fills
    /// the sex and race toggle arrays that career clicks index.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        Common.UIManager.Instance.OpenCamera(Common.CameraType.DefaultCamera);
        base.OnUIResLoaded();
        RegisterMessage();
        m_CGPage = _rootTransform.Find("CGBG");
        m_careerPage = _rootTransform.Find("CareerPanel");
        m_DIYPage = _rootTransform.Find("DIYPanel");
        // Only the movie page starts visible; CGFinished reveals the career page.
        m_careerPage.gameObject.SetActive(false);
        m_DIYPage.gameObject.SetActive(false);

        // Career 0 means nothing has been chosen until a career button is clicked.
        m_selectCareer = 0;
        InitCareerPanel();
        InitDIYPanel();


        InitCG();
        m_curPage = CurPage.CG;

        isOpenDevil = Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList.m_unlockNewRace == 1;
    }

    /// <summary>
    /// PanelDestroy runs first so that the pending name timer and network handlers go before the
    /// models and camera are torn down.
    /// </summary>
    protected override void OnPreDestroy()
    {
        PanelDestroy();
        Common.UIManager.Instance.CloseCamera(Common.CameraType.DefaultCamera);
        if (m_showModel != null)
        {
            m_showModel.Destroy();
        }
        if (m_allModels != null)
        {
            // Like OnUpdate, this loop stops at the first null entry.
            for (int i = 0; i < m_allModels.Length; i++)
            {
                if (m_allModels[i] == null)
                {
                    break;
                }
                m_allModels[i].Destroy();
            }
        }
    }

    public override void OnUpdate()
    {
        if (!this.hasLoaded)
            return;

        // While the movie page is up, the 3D scene camera stays off during playback. If playback
        // stops, the movie restarts once more than 0.2 s has built up, about 13 frames at 60 fps.
        if (m_curPage == CurPage.CG && m_mobileMovieTexture != null && m_mobileMovieTexture.Path == CG_3)
        {
            if (m_mobileMovieTexture.IsPlaying == true)
            {
                m_sceneCamera.enabled = false;
            }
            else
            {
                replayDelta += Time.deltaTime;
                if (replayDelta > .2f)
                {
                    replayDelta = 0;
                    m_mobileMovieTexture.Play();
                }
            }
        }
        if (m_curPage == CurPage.Career_Page)
        {
            if (m_allModels != null)
            {
                for (int i = 0; i < m_allModels.Length; i++)
                {
                    if (m_allModels[i] == null)
                    {
                        break;
                    }
                    m_allModels[i].Update();
                }
            }
           
        }
        if (m_curPage == CurPage.DIY_Page)
        {
            if (m_showModel != null)
            {
                m_showModel.Update();
                m_showModel.UpdateSkinAnimEvent();
            }
        }
        // The camera tween runs whatever the page. The last step happens before isMoving is
        // cleared, and because Lerp clamps the rate, that step lands exactly on the end pose.
        if (isMoving)
        {
            useTime += Time.deltaTime;
            CameraMoving();
            if (useTime >= moveTime)
            {
               isMoving = false;
            }
        }
    }
    #region CG_Function

    /// <summary>
    /// Plays the intro on a component added to the movie node. A single material built from the
    /// YCbCr shader is shared by the plane renderer and the movie, so decoded frames appear on that
    /// plane.
    /// </summary>
    private void InitCG()
    {
        m_mobileMovieTexture = m_CGPage.gameObject.AddComponent<MobileMovieTexture>();
        Shader shader = Shader.Find("Bramero/UI/YCbCrtoRGB");
        MeshRenderer meshRenderer = m_mobileMovieTexture.transform.Find("Plane").GetComponent<MeshRenderer>();
        var materials = new Material[] { new Material(shader) } as Material[];
        meshRenderer.materials = materials;

        m_mobileMovieTexture.MovieMaterial = materials;
        m_mobileMovieTexture.Path = CG_3;
        m_mobileMovieTexture.LoopCount = 1;
        // Fires when the one playthrough set by LoopCount ends; the skip button calls the same
        // handler directly.
        m_mobileMovieTexture.onFinished += new MobileMovieTexture.OnFinished(CGFinished);
        UIRoot root = Common.UIManager.Instance.root.GetComponent<UIRoot>();
        // Sizes the plane from the screen: each side is divided by 10, plus 0.1, so a 1280-pixel
        // width gives 128.1 before scaling by pixelSizeAdjustment. The zero Y scale flattens the
        // plane.
        meshRenderer.transform.localScale = new Vector3(ScreenTool.width/10f+.1f, 0, ScreenTool.height/10f+.1f) * root.pixelSizeAdjustment;
        GameObject skipButton = m_CGPage.Find("TopRight/SkipButton").gameObject;
        skipButton.SetActive(true);
        UIEventListener.Get(skipButton).onClick += new UIEventListener.VoidDelegate(OnClick_SkipAnimation);
    }

    /// <summary>
    /// Shared by natural movie end and the skip button. It turns the scene camera back on after
    /// OnUpdate disabled it, stops the movie and moves to the career page.
    /// </summary>
    void CGFinished(MobileMovieTexture mobile)
    {
        m_sceneCamera.enabled = true;
        if (mobile != null)
        {
            mobile.Stop();
        }
        m_CGPage.gameObject.SetActive(false);
        m_careerPage.gameObject.SetActive(true);
        m_curPage = CurPage.Career_Page;
    }
    #endregion

    #region careerFunction
    /// <summary>
    /// Finds the shared background with its camera and model anchors and loads the six previews
    /// before wiring buttons, because each button is placed over its model. Each career child i
    /// gets its Female button at row 2i and its Male button at row 2i+1. This needs at most three
    /// career children and a loaded model at every row they use.
    /// </summary>
    void InitCareerPanel()
    {
        Transform bg = PanelTool.FindCreatAndSelectBg(true).transform;
        m_cameraNode = bg.Find("BgCamera");
        m_sceneCamera = m_cameraNode.GetComponent<Camera>();
        m_cameraOriginalPos = m_cameraNode.localPosition;
        m_cameraOriginalRotation = m_cameraNode.localEulerAngles;
        m_playerListTrans = bg.Find("PlayerList");
        m_showModelTrans = bg.Find("DIYShowModel");
        Transform careers = m_careerPage.Find("Center/Careers");
        LoadAllModle();
        m_allCareer_SexButton = new GameObject[career_sex.Length];
        
        Camera camera = m_cameraNode.GetComponent<Camera>();
        Camera ui = Common.UIManager.Instance.camera;
        for (int i = 0; i < careers.childCount; i++)
        {
            GameObject obj = careers.GetChild(i).gameObject;
            UIEventListener.Get(obj).onClick += new UIEventListener.VoidDelegate(OnClick_SelectCareer);
            int index = i * 2;
            Transform female = obj.transform.Find("Female");
            UIEventListener femaleButton = UIEventListener.Get(female.gameObject);
            femaleButton.onClick += new UIEventListener.VoidDelegate(OnClick_SelectCareerAndSex);
            femaleButton.parameter = index;
            m_allCareer_SexButton[index] = femaleButton.gameObject;

            // Projects the model root through the scene camera to viewport space, then back out
            // through the UI camera; z is set to 0 so the button stays on the UI plane.
            Vector3 vp = camera.WorldToViewportPoint(m_allModels[index].skin.root.position);
            Vector3 wp = ui.ViewportToWorldPoint(vp);
            female.position = new Vector3(wp.x, wp.y, 0);
            index = i * 2 + 1;
            Transform male = obj.transform.Find("Male");
            UIEventListener maleButton = UIEventListener.Get(male.gameObject);
            maleButton.onClick += new UIEventListener.VoidDelegate(OnClick_SelectCareerAndSex);
            maleButton.parameter = index;
            m_allCareer_SexButton[index] = maleButton.gameObject;

            vp = camera.WorldToViewportPoint(m_allModels[index].skin.root.position);
            wp = ui.ViewportToWorldPoint(vp);
            male.position = new Vector3(wp.x, wp.y, 0);
            
        }

        UIEventListener.Get(m_careerPage.Find("BottomLeft/Back").gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_BackSelPlayer);
    }
    /// <summary>
    /// Builds one preview per career_sex row from that career's config. The race is showRace[sex],
    /// so the config must list one race per sex. Each model gets the "login" animation and, when
    /// positions are configured, its extra part, its per-sex pose and the player list as parent.
    /// </summary>
    void LoadAllModle()
    {
        m_allModels = new PlayerSkinUI[career_sex.Length];
        for (int i = 0; i < career_sex.Length; i++)
        {
            int career = career_sex[i][0];
            int sex = career_sex[i][1];
            Database.Cfgplayer_desc desc = Database.Cfgplayer_desc.Get(career);
            if (desc.showRace == null || desc.showRace.Length != 2)
            {
                continue;
            }
            PlayerSkinUI model = new PlayerSkinUI(desc.showRace[sex], sex, career, desc.showHead, 0, desc.showEquips[1],desc.WingLevel, LayerUtils.Role,"login");
            model.normalAnim = "login";
            if (desc.showModelPos != null)
            {
                AddPlusModel(model, i);
                model.SetPTR(desc.showModelPos[sex], desc.showModelRotation[sex],1);
                model.SetModelParent(m_playerListTrans.gameObject,m_playerListTrans.gameObject, Vector3.zero);
            }
            m_allModels[i] = model;
        }
    }

    /// <summary>
    /// Attaches the extra part for row index to that row's slot; row 1's empty path is skipped.
    /// </summary>
    private void AddPlusModel(PlayerSkinUI skin , int index)
    {
        if (!plusModelPath[index].Equals(""))
        {
            skin.skin.SetSkinPath(slots[index], plusModelPath[index]);
        }
    }

    /// <summary>
    /// If the scene is in CreatePlayerState, it flags a return to login when the account has no
    /// roles, or to role selection otherwise. The panel closes in every case.
    /// </summary>
    void OnClick_BackSelPlayer(GameObject go)
    {
        if (GameSceneManager.curScene != null)
        {
            CreatePlayerState state = GameSceneManager.curScene.GetCurrentState() as CreatePlayerState;

            if (state != null)
            {
                if (LoginLogic.Instance != null)
                {

                    Network.Messages.GS2U_UserPlayerList playerList = LoginLogic.Instance.loginInfo.tempUserPlayerList;

                    if (playerList == null ||  playerList.m_info == null || playerList.m_info.Count == 0)
                    {
                        state.login_state = true;
                    }
                    else
                    {
                        state.seletPlayer_state = true;
                    }
                }
            }
        }
        Close();
    }

    /// <summary>
    /// The button parameter is the career_sex row set in InitCareerPanel. For example, row 4 gives
    /// career 301 and sex 0, and row 4 / 2 = 2 selects the third career toggle. The race comes from
    /// that career's showRace for the sex, and the toggles are set to match before ResetDIY
    /// rebuilds the page.
    /// </summary>
    void OnClick_SelectCareerAndSex(GameObject go)
    {
        int index = (int)UIEventListener.Get(go).parameter;
        m_selectCareer = career_sex[index][0];
        m_selectSex = career_sex[index][1];
        UIToggle toggle = m_careerPage.Find("Center/Careers").GetChild(index / 2).GetComponent<UIToggle>();
        if (toggle != null)
        {
            toggle.SetValue(true);
        }
        m_careerPage.gameObject.SetActive(false);
        m_DIYPage.gameObject.SetActive(true);
        m_curPage = CurPage.DIY_Page;
        Database.Cfgplayer_desc career = Database.Cfgplayer_desc.Get(m_selectCareer);
        m_selectRace = career.showRace[m_selectSex];
        m_sexToggles[m_selectSex].SetValue(true);
        m_raceToggles[m_selectRace].SetValue(true);
        m_selectHead = career.showHead;
        ResetDIY();
    }
    /// <summary>
    /// Hides or shows every preview model while the single customisation model is on screen.
    /// </summary>
    private void HideSelectSex_Career(bool isHide)
    {
        for (int i = 0; i < m_allModels.Length; i++)
        {
            m_allModels[i].skin.hideTransform = isHide;
        }
    }
    /// <summary>
    /// Linear search for the row holding the current career and sex; returns -1 when no row
    /// matches.
    /// </summary>
    private int GetIndexOfSelectCareer_Sex()
    {
        for (int i = 0; i < career_sex.Length; i++)
        {
            if (career_sex[i][0] == m_selectCareer && career_sex[i][1] == m_selectSex)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Maps the clicked child's name to a career id; an unknown name keeps the previous id.
    /// Random.Next() is never negative, so % 2 gives sex 0 or 1. Race and head then come from
    /// config, as in OnClick_SelectCareerAndSex.
    /// </summary>
    void OnClick_SelectCareer(GameObject go)
    {
        string name = go.name;
        if (name.Equals("Warrior"))
        {
            m_selectCareer = 101;
        }
        else if (name.Equals("Magician"))
        {
            m_selectCareer = 201;
        }
        else if (name.Equals("Bravo"))
        {
            m_selectCareer = 301;
        }
        m_careerPage.gameObject.SetActive(false);
        m_DIYPage.gameObject.SetActive(true);
        m_curPage = CurPage.DIY_Page;
        m_selectSex = m_random.Next() % 2;
        Database.Cfgplayer_desc career = Database.Cfgplayer_desc.Get(m_selectCareer);
        m_selectRace = career.showRace[m_selectSex];
        m_sexToggles[m_selectSex].SetValue(true);
        m_raceToggles[m_selectRace].SetValue(true);
        m_selectHead = career.showHead;
        ResetDIY();
    }
    /// <summary>
    /// Shows text in a system message with one confirm button that has no callback.
    /// </summary>
    private void MessageShow(string text)
    {
        ButtonInformation okButton = new ButtonInformation();
        okButton.buttonName = TextManager.Instance.GetTextConfirm();
        okButton.buttonFunc = null;
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, null, 0, MsgPriority.Low, true, true);
    }
    #endregion
    #region DIYFunction

    public   void InitDIYPanel()
    {
        FindDIYComponent();
        InitDIYEvent();
    }

    /// <summary>
    /// Caches every widget the customisation page uses. The toggles, lists and name input are read
    /// later without null checks, so the hierarchy paths must exist.
    /// </summary>
    private void FindDIYComponent()
    {
        m_dragModel = m_DIYPage.FindChild("Bottom/Model").gameObject;
        m_point = m_DIYPage.FindChild("Bottom/Model/Point").gameObject;
        m_careerInfo = m_DIYPage.Find("TopLeft/CareerInfo");
        m_careerIcon = m_careerInfo.Find("Icon").GetComponent<UISprite>();
        m_careerName = m_careerInfo.Find("Name").GetComponent<UILabel>();
        m_careerDesc = m_careerInfo.Find("Desc").GetComponent<UILabel>();
        m_power = m_careerInfo.Find("Power");
        m_transfers = m_careerInfo.Find("TransferCareers");
        m_raceDescLabel = m_DIYPage.Find("Top/RaceDesc/Desc").GetComponent<UILabel>();
        Transform diyRight = m_DIYPage.FindChild("TopRight/Offset").transform;
        if (diyRight != null)
        {
            m_humanToggle = diyRight.FindChild("RaceGroup/Human").GetComponent<UIToggle>();
            m_spiritToggle = diyRight.FindChild("RaceGroup/Spirit").GetComponent<UIToggle>();
            // Slot 0 is a filler so that race values 1 and 2 index their toggles directly.
            m_raceToggles = new UIToggle[] { new UIToggle(), m_humanToggle, m_spiritToggle };

            m_maleToggle = diyRight.FindChild("SexGroup/Male").GetComponent<UIToggle>();
            m_femaleToggle = diyRight.FindChild("SexGroup/Female").GetComponent<UIToggle>();
            m_sexToggles = new UIToggle[] { m_femaleToggle, m_maleToggle };
            m_headList = diyRight.Find("HeadList/List");
            m_bodyList = diyRight.Find("BodyList/List");
            m_weaponList = diyRight.Find("WeaponList/List");
        }

        m_randomNameButton = m_DIYPage.FindChild("Bottom/Player_Name/Random_Name");
        Transform nameObj = m_DIYPage.FindChild("Bottom/Player_Name/Input");
        m_playerName = nameObj.GetComponent<UIInput>();
    }

    /// <summary>
    /// Swaps the two input backgrounds so that exactly one shows; it does nothing unless both are
    /// set.
    /// </summary>
    public void InputBoxSelectChanged(bool isSelected)
    {
        if (m_InputNormalBg != null && m_InputOnSelectBg != null)
        {
            m_InputNormalBg.SetActive(!isSelected);
            m_InputOnSelectBg.SetActive(isSelected);
        }
    }

    /// <summary>
    /// Wires race and sex toggles, the random name button, the transfer preview, Back and Next.
    /// </summary>
    void InitDIYEvent()
    {
        UIEventListener.Get(m_humanToggle.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeRace);
        UIEventListener.Get(m_spiritToggle.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeRace);
        UIEventListener.Get(m_maleToggle.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeSex);
        UIEventListener.Get(m_femaleToggle.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeSex);
        UIEventListener.Get(m_randomNameButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_RandomName);
        UIEventListener.Get(m_transfers.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ShowTransCareers);

        UIEventListener.Get(m_DIYPage.Find("BottomLeft/Back").gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ShowCareersPage);
        UIEventListener.Get(m_DIYPage.Find("BottomRight/Next").gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_CreatePlayer);
    }

    #region 信息刷新
    /// <summary>
    /// Refreshes the page for m_selectCareer and m_selectRace. It replays the race text fade, fills
    /// the career icon, name and race-specific description, sets one power bar per child from
    /// show_para and one transfer icon per child from the next-stage careers. It then rebuilds the
    /// head, body and weapon lists, even when the config is missing.
    /// </summary>
    private void SetCareerInfo()
    {
        Database.Cfgplayer_desc desc = Database.Cfgplayer_desc.Get(m_selectCareer);
        if (desc != null)
        {
            m_raceDescLabel.text = TextManager.GetText_S(m_raceDescrible[m_selectRace]);
            TweenAlpha ta = m_raceDescLabel.transform.parent.GetComponent<UIWidget>().GetComponent<TweenAlpha>();
            ta.ResetToBeginning();
            ta.PlayForward();
            //// 根据角色职业进行改变的静态数据
            m_careerIcon.spriteName = PlayerCareer.GetCareerIcon(desc.id, false);
            m_careerName.text = desc.name;
            m_careerDesc.text = string.Format(TextManager.GetText_S(TextDef.creatPlayer_careerDesc), desc.describles[m_selectRace]);

            // The head goes back to the config default, so changing race or sex drops an earlier
            // head choice.
            m_selectHead = desc.showHead;

            for (int i = 0; i < m_power.childCount; i++)
            {
                UIProgressBar bar = m_power.GetChild(i).Find("ProgressBar").GetComponent<UIProgressBar>();
                bar.value = desc.show_para[i];
            }

            List<int> careers = Database.Cfgplayer_desc.GetNextStageCareers(m_selectCareer);
            for (int i = 0; i < m_transfers.childCount; i++)
            {
                m_transfers.GetChild(i).Find("Icon").GetComponent<UISprite>().spriteName = 
                    PlayerCareer.GetCareerIcon(careers[i],false);
            }

        }

        ResetHead();
        ResetBody();
        ResetWeapon();
    }
    /// <summary>
    /// 根据职业重置头像
    /// </summary>
    private void ResetHead()
    {
        // Hides every existing head first so that entries from an earlier career vanish. A config
        // row at index i reuses child i or clones child 0, so skipped rows leave their child
        // hidden. Each shown child is named by head id, which OnClick_ChangeHead parses. If
        // m_selectHead is 5 and that id is row 2, child 2 is toggled on; with no match, child 0 is
        // selected.
        Transform face = null;

        // 将头像列表的所有头像先隐藏
        for (int i = 0; i < m_headList.childCount; i++)
        {
            face = m_headList.GetChild(i);
            face.GetComponent<UIToggle>().value = false;
            face.gameObject.SetActive(false);
        }

        // 根据职业显示可供选择的头像
        Database.Cfgbasic_head[] headConf = Database.Cfgbasic_head.GetAll();
        GameObject faceObj = m_headList.GetChild(0).gameObject;
        Database.Cfgbasic_head head = null;
        int firstFirstCareer = 0;
        for (int i = 0; i < headConf.Length; i++)
        {
            head = headConf[i];

            if (head.model == null || head.model.Length == 0)
            {
                continue;
            }

            if (i < m_headList.childCount)
            {
                face = m_headList.GetChild(i);
            }
            else
            {
                face = UnityEngine.Object.Instantiate<GameObject>(faceObj, m_headList).transform;
            }
            face.gameObject.SetActive(true);
            UnityUtils.Reset(face);
            face.name = head.id.ToString();
            UISprite icon = face.GetComponent<UISprite>();
            PlayerCareer.SetHeadIconServer(m_selectRace, m_selectSex, m_selectCareer, head.id, icon);
            // 设置选择事件
            UIEventListener.Get(face.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClick_ChangeHead);
            UIEventListener.Get(face.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeHead);

            if (head.id == m_selectHead)
            {
                firstFirstCareer = i;
            }
        }
        m_headList.GetComponent<UIGrid>().Reposition();
        m_headList.GetComponent<UIScrollView>().ResetPosition();
        // 选择默认的头像
        if (m_headList.childCount > 1)
        {
            // Reading the id back from the child's name keeps m_selectHead equal to the
            // highlighted entry.
            face = m_headList.GetChild(firstFirstCareer);
            face.GetComponent<UIToggle>().value = true;
            m_selectHead = int.Parse(face.name);
        }
    }

    /// 重置身体
    private void ResetBody()
    {
        // Each DIYBody row is {kind, id for sex 0, id for sex 1}: kind 0 is equipment and kind 1
        // is fashion. Rows of another length are skipped. Children are reused or cloned by row
        // index as in ResetHead, and the whole row becomes the click parameter for
        // OnClick_ChangeBody.
        Transform body = null;
        for (int i = 0; i < m_bodyList.childCount; i++)
        {
            body = m_bodyList.GetChild(i);
            body.GetComponent<UIToggle>().value = false;
            body.gameObject.SetActive(false);
        }

        // 根据职业筛选服装，目前只能作何为初级职业来反选
        Database.Cfgplayer_desc desc = Database.Cfgplayer_desc.Get(m_selectCareer);
        GameObject bodyObj = m_bodyList.GetChild(0).gameObject;
        int firstCareer = Database.Cfgplayer_desc.CalculateFirstCareer(m_selectCareer);
        if (desc != null && desc.DIYBody.Length != 0)
        {
            for (int i = 0; i < desc.DIYBody.Length; i++)
            {
                int[] info = desc.DIYBody[i];

                if (info.Length != 3)
                {
                    continue;
                }
                if (i < m_bodyList.childCount)
                {
                    body = m_bodyList.GetChild(i);
                }
                else
                {
                    body = UnityEngine.Object.Instantiate<GameObject>(bodyObj, m_bodyList).transform;
                }
                body.gameObject.SetActive(true);
                UnityUtils.Reset(body);
                UISprite bodyIcon = body.GetComponent<UISprite>();
                if (info[0] == 0)
                {
                    // The id is chosen by sex through the +1 offset: sex 1 reads info[2].
                    Database.Cfgequipment equip = Database.Cfgequipment.GetFromDict(info[m_selectSex + 1]);
                    if (equip != null)
                    {
                        bodyIcon.name = equip.ID.ToString();
                        UIResourPath.SetAllIcon(ResourceType.Equip, bodyIcon, equip.Icon.ToString());
                    }
                }
                else if (info[0] == 1)
                {
                    Database.Cfgfashion fashion = Database.Cfgfashion.Get(info[m_selectSex + 1]);
                    if (fashion != null)
                    {
                        bodyIcon.name = fashion.Id.ToString();
                        // The fashion icon array is indexed by the career CalculateFirstCareer
                        // returns, minus one.
                        UIResourPath.SetAllIcon(ResourceType.Item, bodyIcon, fashion.Icon[firstCareer - 1].ToString());
                    }
                }
                // 设置选择事件
                UIEventListener.Get(body.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClick_ChangeBody);
                UIEventListener.Get(body.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeBody);
                UIEventListener.Get(body.gameObject).parameter = info;
                body.GetComponent<UIToggle>().value = false;
                // Row 0 sets the starting m_selectBody from info[1].
                if (i == 0)
                {
                    m_selectBody = info[1];
                }
            }

        }
        m_bodyList.GetComponent<UIGrid>().Reposition();
        UIScrollView bodyScroll = m_bodyList.GetComponent<UIScrollView>();
        bodyScroll.ResetPosition();
        // The drag handler is assigned rather than added, so rebuilding keeps just one. The Pre
        // arrow starts hidden because the list is reset to its start.
        bodyScroll.onDragFinished = new UIScrollView.OnDragNotification(OnDragBodyList);
        m_bodyList.parent.Find("Pre").gameObject.SetActive(false);
        if (m_bodyList.childCount > 1)
        {
            body = m_bodyList.GetChild(0);
            body.GetComponent<UIToggle>().value = true;
        }

    }

    /// <summary>
    /// Same scheme as ResetBody, except that DIYWeapon rows are {kind, id} with no per-sex id, so
    /// m_selectWeapon is info[1] for either sex.
    /// </summary>
    private void ResetWeapon()
    {
        Transform weapon = null;
        for (int i = 0; i < m_weaponList.childCount; i++)
        {
            weapon = m_weaponList.GetChild(i);
            weapon.GetComponent<UIToggle>().value = false;
            weapon.gameObject.SetActive(false);
        }

        // 根据职业筛选服装，目前只能作何为初级职业来反选
        Database.Cfgplayer_desc desc = Database.Cfgplayer_desc.Get(m_selectCareer);
        GameObject weaponObj = m_weaponList.GetChild(0).gameObject;

        int firstCareer = Database.Cfgplayer_desc.CalculateFirstCareer(m_selectCareer);
        if (desc != null && desc.DIYWeapon.Length != 0)
        {
            for (int i = 0; i < desc.DIYWeapon.Length; i++)
            {
                int[] info = desc.DIYWeapon[i];

                if (info.Length != 2)
                {
                    continue;
                }
                if (i < m_weaponList.childCount)
                {
                    weapon = m_weaponList.GetChild(i);
                }
                else
                {
                    weapon = UnityEngine.Object.Instantiate<GameObject>(weaponObj, m_weaponList).transform;
                }
                weapon.gameObject.SetActive(true);
                UnityUtils.Reset(weapon);

                UISprite weaponIcon = weapon.GetComponent<UISprite>();
                if (info[0] == 0)
                {
                    Database.Cfgequipment equip = Database.Cfgequipment.GetFromDict(info[1]);
                    if (equip != null)
                    {
                        weaponIcon.name = equip.ID.ToString();
                        UIResourPath.SetAllIcon(ResourceType.Equip, weaponIcon, equip.Icon.ToString());
                    }
                }
                else if (info[0] == 1)
                {
                    Database.Cfgfashion fashion = Database.Cfgfashion.Get(info[1]);
                    if (fashion != null)
                    {
                        weaponIcon.name = fashion.Id.ToString();
                        UIResourPath.SetAllIcon(ResourceType.Item, weaponIcon, fashion.Icon[firstCareer - 1].ToString());
                    }
                }
                // 设置选择事件
                UIEventListener.Get(weapon.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClick_ChangeWeapon);
                UIEventListener.Get(weapon.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_ChangeWeapon);
                UIEventListener.Get(weapon.gameObject).parameter = info;
                weapon.GetComponent<UIToggle>().value = false;
                if (i == 0)
                {
                    m_selectWeapon = info[1];
                }
            }
        }

        m_weaponList.GetComponent<UIGrid>().Reposition();
        UIScrollView weaponScroll = m_weaponList.GetComponent<UIScrollView>();
        weaponScroll.ResetPosition();
        // Assigned, not added, so repeated rebuilds leave a single drag handler.
        weaponScroll.onDragFinished = new UIScrollView.OnDragNotification(OnDragWeaponList);
        m_weaponList.parent.Find("Pre").gameObject.SetActive(false);
        if (m_weaponList.childCount > 1)
        {
            weapon = m_weaponList.GetChild(0);
            weapon.GetComponent<UIToggle>().value = true;
        }

    }
    #endregion
    /// <summary>
    /// The name row bound is set before ResetShowInfo, whose BuildName draws from it.
    /// </summary>
    void ResetDIY()
    {
        m_nameConfNumCount = Database.Cfgrndname.rowCount;
        ResetShowInfo();
    }

    #region Event
    void OnClick_SkipAnimation(GameObject go)
    {
        CGFinished(m_mobileMovieTexture);
    }

    /// <summary>
    /// Takes the first toggle that is on as the race. Info and model are rebuilt only when it
    /// differs from the previous race, so clicking the active race does nothing.
    /// </summary>
    void OnClick_ChangeRace(GameObject go)
    {
        int race = m_selectRace;
        for (int i = 0; i < m_raceToggles.Length; i++)
        {
            if (m_raceToggles[i] == null)
                continue;
            if (m_raceToggles[i].value == true)
            {
                m_selectRace = i;
                break;
            }
        }
        if (m_selectRace != race)
        {
            SetCareerInfo();
            LoadModel();
        }
    }

    /// <summary>
    /// Same as the race handler, for sex; a changed sex alters body ids, head icons, model and
    /// camera target.
    /// </summary>
    void OnClick_ChangeSex(GameObject go)
    {
        int sex = m_selectSex;
        for (int i = 0; i < m_sexToggles.Length; i++)
        {
            if (m_sexToggles[i] == null)
                continue;
            if (m_sexToggles[i].value == true)
            {
                m_selectSex = i;
                break;
            }
        }
        if (sex != m_selectSex)
        {
            SetCareerInfo();
            LoadModel();
        }
    }

    /// <summary>
    /// The head id comes from the child name set in ResetHead. Non-numeric names and the current
    /// head are ignored.
    /// </summary>
    void OnClick_ChangeHead(GameObject go)
    {
        int head = 0;
        if (int.TryParse(go.name, out head) && head != m_selectHead)
        {
            m_selectHead = head;
            if (m_showModel != null)
            {
                m_showModel.SetHead(m_selectHead);
            }
        }
    }

    /// <summary>
    /// Kind 0 clears the body fashion and then equips the id as a breastplate; kind 1 applies it as
    /// fashion. The sex offset picks the id, as in ResetBody.
    /// </summary>
    void OnClick_ChangeBody(GameObject go)
    {
        int[] info = (int[])UIEventListener.Get(go).parameter;
        if (info == null || info.Length != 3)
        {
            return;
        }
        m_selectBody = info[m_selectSex + 1];
        if (m_showModel != null)
        {
            if (info[0] == 0)
            {
                m_showModel.SetFashion(SkinComponentsType.Body, 0);
                m_showModel.SetEquip(EquipmentDefine.EquipmentType.Breastplate, m_selectBody);
            }
            else if (info[0] == 1)
            {
                m_showModel.SetFashion(new List<int>{m_selectBody});
            }
        }
    }
    /// <summary>
    /// Kind 0 clears the left-hand fashion slot and then equips the id as a weapon; kind 1 applies
    /// it as fashion.
    /// </summary>
    void OnClick_ChangeWeapon(GameObject go)
    {
        int[] info = (int[])UIEventListener.Get(go).parameter;
        if (info == null || info.Length != 2)
        {
            return;
        }
        m_selectWeapon = info[1];
        if (m_showModel != null)
        {
            if (info[0] == 0)
            {
                m_showModel.SetFashion(SkinComponentsType.LeftHand, 0);
                m_showModel.SetEquip(EquipmentDefine.EquipmentType.Weapon, m_selectWeapon);
            }
            else if (info[0] == 1)
            {
                m_showModel.SetFashion(new List<int> {m_selectWeapon});
            }
        }
    }

    /// <summary>
    /// Treats the horizontal drag amount as 0 at the list start and 1 at its end. At 0, Pre is
    /// hidden and Next shown; at 1, the reverse; between them, both show.
    /// </summary>
    void OnDragBodyList()
    {
        float drag = m_bodyList.GetComponent<UIScrollView>().curDragAmountX;
        m_bodyList.parent.Find("Pre").gameObject.SetActive(drag > 0);
        m_bodyList.parent.Find("Next").gameObject.SetActive(drag < 1);
    }

    void OnDragWeaponList()
    {
        float drag = m_weaponList.GetComponent<UIScrollView>().curDragAmountX;
        m_weaponList.parent.Find("Pre").gameObject.SetActive(drag > 0);
        m_weaponList.parent.Find("Next").gameObject.SetActive(drag < 1);
    }
    /// <summary>
    /// Swaps the button background for a six-frame loop at 12 fps, then builds a name after 0.5 s
    /// and restores the background. The previous timeout is removed first, so rapid clicks yield
    /// one name, half a second after the last click.
    /// </summary>
    void OnClick_RandomName(GameObject go)
    {

        go.transform.FindChild("Background").gameObject.SetActive(false);
        go.transform.FindChild("animation").gameObject.SetActive(true);

        //播放闪动层
        UISpriteAnimation an = go.transform.FindChild("animation").GetComponent<UISpriteAnimation>();
        List<string> spriteName = new List<string>() {
                "Bones_0",
                "Bones_1",
                "Bones_2",
                "Bones_3",
                "Bones_4",
                "Bones_5"};

        an.SetSprites(spriteName);
        an.isLoop = true;
        an.framesPerSecond = 12;
        an.Play();

        TimerUtil.RemoveTimeOut(romNameTimerId);
        romNameTimerId = TimerUtil.SetTimeOut(0.5f, () => {

            // The callback re-checks the objects because it runs later, outside this click.
            if (an != null && an.gameObject != null)
            {
                an.gameObject.SetActive(false);
            }

            Transform bg = go.transform.FindChild("Background");
            if (bg != null)
            {
                bg.gameObject.SetActive(true);
            }
            BuildName();

        });
    }

    /// <summary>
    /// Shows the previews again, tweens the camera back to its saved pose and destroys the
    /// customisation model, so LoadModel builds a fresh one next time.
    /// </summary>
    void OnClick_ShowCareersPage(GameObject go)
    {
        m_careerPage.gameObject.SetActive(true);
        HideSelectSex_Career(false);
        CalculateCameraMove(true);
        m_DIYPage.gameObject.SetActive(false);
        m_curPage = CurPage.Career_Page;
        if (m_showModel != null)
        {
            m_showModel.Destroy();
            m_showModel = null;
        }
    }

    void OnClick_ShowTransCareers(GameObject go)
    {
        TransferCareersPanel.Open(m_selectRace, m_selectSex, m_selectCareer);
    }

    /// <summary>
    /// CheckPlayerName shows its own message on failure, so the handler just returns. The camp is
    /// fixed at 1, and race and sex are narrowed to sbyte for the message.
    /// </summary>
    void OnClick_CreatePlayer(GameObject go)
    {
        string name = null;
        if (CheckPlayerName(m_playerName.value, out name) == false)
        {
            return;
        }
        U2GS_RequestCreatePlayer msg = new U2GS_RequestCreatePlayer();
        msg.m_name = name;
        msg.m_camp = 1;
        msg.m_race = (sbyte)m_selectRace;
        msg.m_sex = (sbyte)m_selectSex;
        msg.m_head = m_selectHead;
        // With race 3, the career sent is 4, and m_selectCareer keeps that value afterwards.
        if (m_selectRace == 3)
        {
            m_selectCareer = 4;
        }
        msg.m_career = (uint)m_selectCareer;
        Networker.Instance.SendMessage(msg);
        PlatformInterface.LogMark(19);
    }

    #endregion
    /// <summary>
    /// The name comes first, then the lists and info, then the model, which LoadModel builds from
    /// the config for m_selectCareer.
    /// </summary>
    private void ResetShowInfo()
    {
        BuildName();
        SetCareerInfo();
        LoadModel();
    }
    
    /// <summary>
    /// Two independent random rows give the surname and the given name. The given name is boyname
    /// for sex 1 and girlname otherwise, with spaces removed. If either row is missing, the input
    /// is set to an empty string.
    /// </summary>
    private void BuildName()
    {
        System.Text.StringBuilder nameBuilder = new System.Text.StringBuilder();
        Database.Cfgrndname firstName = GetName();
        Database.Cfgrndname name = GetName();
        if (firstName != null && name != null)
        {
            nameBuilder.Append(firstName.firstname.Replace(" ", ""));
            nameBuilder.Append(m_selectSex == 1 ? name.boyname.Replace(" ", "") : name.girlname.Replace(" ", ""));
        }

        if (m_playerName != null)
        {
            m_playerName.value = nameBuilder.ToString();
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so a bound of 50 draws rows 1 to 49.
    /// </summary>
    private Database.Cfgrndname GetName()
    {
        return Database.Cfgrndname.Get(UnityEngine.Random.Range(1, m_nameConfNumCount));
    }
    /// <summary>
	/// 判断名字合法性
	/// </summary>
	/// <param name="str">Name.</param>
    public static bool IsNameLegal(string str)
    {
        // Accepts only characters from U+0800 to U+D7FF, commas, ASCII letters and digits, at
        // least one of them: "Ab12" passes and "a b" fails on the space.
        if (string.IsNullOrEmpty(str))
            return false;

        return Regex.IsMatch(str, @"^([\u0800-\uD7FF,a-zA-Z0-9])+$");
    }


    /// <summary>
    /// 检查玩家名称的合法性
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool CheckPlayerName(string name, out string newName)
    {
        // Checks run in order, and each failure shows a message and returns false. The order is:
        // empty input, byte length of the trimmed name above the maximum, then below the minimum,
        // then the character rule on the input, and finally the keyword filter. Any change the
        // filter makes to the trimmed name rejects it.
        newName = name;
        bool legal = false;

        if (string.IsNullOrEmpty(name))
        {
            ButtonInformation okButton = new ButtonInformation();
            okButton.buttonName = TextManager.Instance.GetTextConfirm();
            okButton.buttonFunc = null;
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.player_nameEmpty), okButton, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            string trimmedName = name.Trim();
            int len = Common.StringUtils.ByteLength(trimmedName);
            int Max = RoleDefine.nameMaxNum;
            if (len > Max)
            {
                ButtonInformation okButton = new ButtonInformation();
                okButton.buttonName = TextManager.Instance.GetTextConfirm();
                okButton.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.player_nameWordsMoreThanMax), Max), okButton, null, 0, MsgPriority.Low, true, true);
            }
            else if (len < RoleDefine.nameMinNum)
            {
                ButtonInformation okButton = new ButtonInformation();
                okButton.buttonName = TextManager.Instance.GetTextConfirm();
                okButton.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.player_nameWordsLessThanMin), RoleDefine.nameMinNum), okButton, null, 0, MsgPriority.Low, true, true);
            }
            else if (!IsNameLegal(name))
            {
                ButtonInformation okButton = new ButtonInformation();
                okButton.buttonName = TextManager.Instance.GetTextConfirm();
                okButton.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.pet_rename_has_invalid_word), okButton, null, 0, MsgPriority.Low, true, true);
            }
            else
            {
				
				string tempString = Database.Cfgoffstringingame.ReplaceKeyWords(trimmedName);
                if (string.Compare(tempString, trimmedName) != 0)
                {
                    ButtonInformation okButton = new ButtonInformation();
                    okButton.buttonName = TextManager.Instance.GetTextConfirm();
                    okButton.buttonFunc = null;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.sensitiveWord), okButton, null, 0, MsgPriority.Low, true, true);
                }
                else
                {
                    name = tempString;
                    legal = true;
                }
            }
        }

        return legal;
    }

    #endregion
    #region net

    /// <summary>
    /// Pairs the creation result and map change messages with their handlers. DestoryMsg disposes
    /// the registration when the panel is torn down.
    /// </summary>
    private void RegisterMessage()
    {
        m_msgReg = new NetMessageReg(
            NetMessageReg.MakePair.Invoke(Network.Messages.MessageType.MSG_GS2U_CreatePlayerResult, OnPS2U_CreatePlayerResult),
            NetMessageReg.MakePair.Invoke(Network.Messages.MessageType.MSG_Any_ChangeMap, this.On_ChangeMap)
            );
    }

    private void DestoryMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// A nonzero role id means success: the id is recorded, entry into the game is requested and
    /// the id is stored for persistence and default skills. The panel's current name, career and
    /// time are reported to the platform with level 0. A zero id shows the coded error's text when
    /// one is found, or the duplicate-name message when the code is 0.
    /// </summary>
    private void OnPS2U_CreatePlayerResult(BaseMessage msg)
    {
        GS2U_CreatePlayerResult gMsg = msg as GS2U_CreatePlayerResult;
        if (gMsg != null)
        {
            ulong userPlayerID = gMsg.m_roleID;

            if (userPlayerID != 0)
            {
                PanelTool.WriteRecordRoleID(userPlayerID);
                LoginLogic.Instance.SendEnterGameMessage(userPlayerID);
                LPersistentData.lpRoleId = userPlayerID;
                SkillComponent.autoDefaultSkillRoleId = userPlayerID;

                // Stores the number of roles the account had before this one as the last selected
                // index, or 0 if there were none; with two existing roles it stores 2.
                int index = 0;
                Network.Messages.GS2U_UserPlayerList playerList = LoginLogic.Instance.loginInfo.tempUserPlayerList;
                if (playerList != null && playerList.m_info != null && playerList.m_info.Count != 0)
                {
                    index=playerList.m_info.Count;
                }

                PlayerPrefs.SetInt(SelectPlayerPanel.m_lastSelectPlayer, index);

                GameSettingData.InitBaseSubmitServerInfo(LoginLogic.Instance.loginInfo.selectedLSInfo.serverid, LoginLogic.Instance.loginInfo.selectedLSInfo.name);

                //元宝余额
                PlatformInterface.SetGameGoldBalance(0);
                int gameLevel = 0;
                int gameVipLevel = 0;

                //角色信息
                PlatformInterface.SetRoleInfo(m_playerName.value, userPlayerID.ToString(), m_selectCareer.ToString(), gameLevel, 0, gameVipLevel);

                string roleCreateTime = string.Empty;
                roleCreateTime = GameTime.GetCurTime.ToString();
                string roleLevelUpTime = string.Empty;
                roleLevelUpTime = GameTime.GetCurTime.ToString();
                PlatformInterface.CreatRoleEvent(m_playerName.value, userPlayerID.ToString(), LoginLogic.Instance.loginInfo.selectedLSInfo.serverid, LoginLogic.Instance.loginInfo.selectedLSInfo.name, roleCreateTime, roleLevelUpTime);
            }
            else
            {
                ButtonInformation okButton = new ButtonInformation();
                okButton.buttonName = TextManager.Instance.GetTextConfirm();
                okButton.buttonFunc = null;
                if (gMsg.m_errorCode != 0)
                {
                    string errStr;
                    int notice;
					
					if (GameLogic.ErrorCode.GetCodeDesc(gMsg.m_errorCode, out errStr, out notice))
					{
						SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, errStr, okButton, null, 0, MsgPriority.Low, true, true);
					}
                }
                else
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.player_repeatName), okButton, null, 0, MsgPriority.Low, true, true);
                }
                
            }
        }
    }

    /// <summary>
    /// The target map is recorded on CreatePlayerState only when that map has config. Login data is
    /// then reset, the career saved and the map's first load flagged, whatever the config check
    /// found.
    /// </summary>
    private void On_ChangeMap(BaseMessage msg)
    {
        Any_ChangeMap gMsg = msg as Any_ChangeMap;


        if (gMsg != null)
        {
            if (Database.Cfgmapsetting.Get((int)gMsg.m_mapId) != null)
            {
                CreatePlayerState state = (GameSceneManager.curScene.GetCurrentState()) as CreatePlayerState;
                if (state != null)
                {
                    state.enterMapID = (int)gMsg.m_mapId;
                }
            }

            PanelLogicManager.Instance.EnterToLoginInitData();
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_Class, m_selectCareer);
            SceneLoadingState.SetfirstTimeToMap(true, 0, (int)gMsg.m_mapId);
        }
    }
    #endregion
    /// <summary>
    /// Removing the timeout keeps the random-name callback from running after teardown. The name
    /// bound and page go back to their starting values.
    /// </summary>
    void PanelDestroy()
    {
        TimerUtil.RemoveTimeOut(romNameTimerId);
        DestoryMsg();
        m_nameConfNumCount = m_defaultNameConfNumCount;
        m_curPage = CurPage.None;
    }

    /// <summary>
    /// Hides the previews, replaces the customisation model with one built from config with the
    /// "pose" animation, places it per sex under the show node with the drag target, and starts the
    /// camera toward the career's per-sex pose.
    /// </summary>
    void LoadModel()
    {
        HideSelectSex_Career(true);
        if (m_showModel != null)
        {
            m_showModel.Destroy();
            m_showModel = null;
        }
        Database.Cfgplayer_desc desc = Database.Cfgplayer_desc.Get(m_selectCareer);
        if (desc != null)
        {
            m_showModel = new PlayerSkinUI(m_selectRace, m_selectSex, m_selectCareer, desc.showHead, desc.showEquips[0], desc.showEquips[1], desc.WingLevel, LayerUtils.Role, "pose");
            if (desc.showModelPos != null)
            {
                m_showModel.SetPTR(desc.showModelPos[m_selectSex], desc.showModelRotation[m_selectSex]);
                m_showModel.SetModelParent(m_showModelTrans.gameObject,m_dragModel, new Vector3(0,180,0),340);
            }

            CalculateCameraMove(false, desc);
        }
    }

    /// <summary>
    /// Tween state shared by CalculateCameraMove, which sets it, and OnUpdate and CameraMoving,
    /// which advance it.
    /// </summary>
    private Vector3 startPos = Vector3.zero;
    private Vector3 startAngle = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    private Vector3 endAngle = Vector3.zero;
    private bool isMoving;
    float moveTime;
    float useTime;

    /// <summary>
    /// Starts from the camera's current pose, so a tween interrupted partway continues from where
    /// the camera is. With neither isBack nor a config, it returns without starting. Each y angle
    /// is shifted by 360 at most once, so -30 becomes 330 and 370 becomes 10. The duration is
    /// distance over speed: 24 units at 12 per second take 2 s.
    /// </summary>
    private void CalculateCameraMove(bool isBack, Database.Cfgplayer_desc desc = null)
    {
        startPos = m_cameraNode.localPosition;
        startAngle = m_cameraNode.localEulerAngles;
        if (isBack == true)
        {
            endPos = m_cameraOriginalPos;
            endAngle = m_cameraOriginalRotation;
        }
        else if (desc != null)
        {
            endPos = desc.cameraPos[m_selectSex];
            endAngle = desc.cameraRotation[m_selectSex];
        }
        else { return; }
        if (startAngle.y > 360)
        {
            startAngle.y -= 360;
        }
        else if (startAngle.y < 0)
        {
            startAngle.y += 360;
        }
        if (endAngle.y > 360)
        {
            endAngle.y -= 360;
        }
        else if (endAngle.y < 0)
        {
            endAngle.y += 360;
        }

        Vector3 dir = endPos - startPos;
        
        // A zero distance gives a zero duration, and the first update's rate is then infinite,
        // which Lerp clamps to the end pose.
        moveTime = dir.magnitude / moveSpeed;
        useTime = 0f;
        isMoving = true;
    }

    /// <summary>
    /// Position follows the rate in a straight line. Only y rotation is interpolated; x and z take
    /// their end values at once.
    /// </summary>
    private void CameraMoving()
    {
        float rate = useTime / moveTime;
        m_cameraNode.localPosition = Vector3.Lerp(startPos,endPos,rate);
        float rotationY = Mathf.Lerp(startAngle.y, endAngle.y, rate);
        m_cameraNode.localEulerAngles = new Vector3(endAngle.x, rotationY, endAngle.z);
    }
}
