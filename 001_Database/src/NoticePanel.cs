/*
 * Drives the in-game notice panel: a swipeable picture carousel built from login-time picture
 * notices, an event list and an update text, both parsed from JSON the game server sends, plus an
 * "about" page of link buttons. OnUIResLoaded keeps the root transform, and OnStart then finds
 * widgets, wires buttons and writes localized titles, in that order. Server replies reach
 * OnXmlNoticeResponse, which caches them in GameNoticeData before reparsing. A per-role "don't
 * show again today" choice is kept in PlayerPrefs through static helpers, which CanAutoOpen reads
 * to decide whether the panel may open by itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Common;
using Game;
using PelnoTra;
using Network;
using Network.Messages;
using UICommon;
using SimpleJSON;
using static Common.CommonHelper.ContainerUtils;
using Database;
using JsonFx.Json;
using Common.CommonHelper;
using Locale;
using System.Text;

public class NoticePanel : UIScene
{
    #region Extra
    /// <summary>
    /// One parsed event entry; items maps a notice-type byte to a table of item id to count, and
    /// InitEventNoticesList fills it under the ITEM type.
    /// </summary>
    public class EventNotice
    {
        public string title = string.Empty;
        public string content = string.Empty;

        public DictionaryOptimised_NormalType<byte, DictionaryOptimised_NormalType<uint, int>> items = new DictionaryOptimised_NormalType<byte, DictionaryOptimised_NormalType<uint, int>>();
    }
    #endregion

    /// <summary>
    /// Page toggles whose label colours UpdateToggleLblColor switches between selectColor and
    /// normalColor.
    /// </summary>
    private List<UIToggle> toggles = new List<UIToggle>();
    private Transform tempTran;

    #region Points
    /// <summary>
    /// Components are divided by 255 so the byte-style values land in Unity's 0..1 colour range.
    /// </summary>
    private Color selectColor = new Color(255f / 255, 237f / 255, 189f / 255);
    private Color normalColor = new Color(124f / 255, 82f / 255, 36f / 255);

    private List<int[,]> m_eventGrid = new List<int[,]>();
    private List<int[,]> m_rewardsGrid = new List<int[,]>();
    private readonly int m_grid_width = 200;// 对象在当前组件中的纵坐标布局间隔
    private readonly int m_grid_height = 80;// 对象在当前组件中的横坐标布局间隔

    private readonly int m_rewardsGrid_width = 100;// 对象在奖励组件中的横坐标布局间隔
    /// <summary>
    /// Stored as a one-row 2D array so it can be returned in place of a computed row from
    /// GetRewardsGridPosByIndex.
    /// </summary>
    private readonly int[,] m_grid_startPos = new int[,] { { -335, 180 } };// 第一个子对象起始位置
    private readonly int[,] m_rewardsGrid_startPos = new int[,] { { -185, 0 } };// 第一个子对象起始位置
    private readonly int m_grid_col = 1;// 每行的对象数
    #endregion

    #region Objects
    private GameObject m_textureNoticeNode = null; // 活动图片公告条目
    private GameObject m_eventNoticeNode = null; // 活动消息公告条目
    private GameObject m_aboutGameNode = null; // 关于我们条目
    private GameObject m_newGamePlayNode = null; // 游戏玩法更新条目
    private GameObject m_newSubstanceNode = null; // 游戏内容更新条目

    //	Texture Notice
    private UIGrid m_texturePage = null;
    private GameObject m_noNotice = null;
    private UITexture m_noticeTexture = null;
    /// <summary>
    /// Index into the login picture-notice list of the image shown now; swipes move it and
    /// LoadPicNotice reads it.
    /// </summary>
    private int m_curShowTextureSite = 0;

    // Event Notice
    private GameObject m_eventNoticeFrameExtend = null; // 奖励框的根对象
    private UIScrollView m_eventNoticeDragPanelScrollView = null; // 左侧对象滚动组件
    private UIScrollView m_eventContentLabelScrollView = null; // 程序动态描述信息滚动组件
    private UILabel m_eventContentLabel = null; // 程序动态描述信息

    // About Us
    private UIScrollView m_updateGameLabelScrollView = null;
    private UILabel m_updateGameLabel = null;
    private Transform m_aboutGameSocialLabelTrans = null;
    private UIScrollView m_aboutGameLabelScrollView = null; // 关于游戏公告组件
    private UILabel m_aboutGameLabel = null; // 关于游戏公告,代码控制推出

    private GameObject m_activationCode = null;
    private GameObject m_feedBack = null;

    private GameObject m_FBFun_Btn = null;//台湾官方FB粉丝团
    private GameObject m_Office_Btn_TW = null;//台湾官方网站
    private GameObject m_BAHA_Btn_TW = null;//台湾巴哈姆特
    private GameObject m_feedBack_TW = null;//意见反馈
    private GameObject m_activationCode_TW = null;//礼品领取
    private GameObject m_gameCenter_TW = null;//GameCenter

    private GameObject m_FaceBook_Btn_XMT = null;//官方FB
    private GameObject m_Community_Btn_XMT = null;//官方社区
    private GameObject m_FaceBook_Share_Btn_XMT = null;//每日Face Book分享图
    private GameObject m_FaceBook_Invitation_Btn_XMT = null;//Facebook邀请

    #region 关于我们Npc动态图
    private GameObject m_npcBG = null;//Npc背景图(含爱心底)
    private GameObject m_npcPic1 = null;//Npc1(固定位置)
    private GameObject m_npcPic2 = null;//Npc2(活动时变动)
    private UITexture m_npcBGTexture = null;
    private UITexture m_npcTexture1 = null;
    private UITexture m_npcTexture2 = null;
    #endregion

    private UILabel lblAboutGame = null;

    private GameObject m_closeBtn = null;

    private GameObject m_B_closeBtn = null;

    /// <summary>
    /// Template source for AddChildScrollViewComponent; OnPreDestroy releases it and sets it to
    /// null.
    /// </summary>
    private CacheDataByCommand<GameObject> m_cacheEventComponent = null;

    private bool m_disableNextPush = false; // 清理自动打开的标志
    private bool m_autoOpened = false;  // 自动打开标志

    private GameObject developerFrame = null;
    private UIWidget developerUIW = null;
    #endregion

    #region Assets
    private const string msr_npcBGTexturePath = "Textures/UI/playerback";
    private const string msr_aboutGameNPCPicPath = "Textures/Image_npc/";
    private const string msr_tw_reportCenterSite = "http://support.example/Service.html";
    #endregion

    private static readonly string msr_picPreName = "NpcShow_";
    private static string ms_npc1 = "NpcShow_4";
    private static string ms_npc2 = "NpcShow_15";
    private static readonly string msr_eventNotice_activeNode = "active_name";
    private static readonly string msr_newSubstance_descNode = "desc";
    private static readonly string msr_newSubstance_itemsNode = "items";
    private static readonly string msr_newSubstance_textNode = "text";
    private static readonly string msr_newSubstance_colorNode = "color";

    #region 审核相关
    public static bool showByCommand_qq = true;//tw平台QQ联系方式
    public static bool showByCommand_actCode = false; //tw平台礼品码
    #endregion

    #region -- 活动、更新数据 --
    public static int autoShowLevel = 8;

    private static Vector2 ms_eventScrollOffset = new Vector2(0, -5);
    private static Vector2 ms_newStubScrollOffset = new Vector2(0, -60);
    private static Vector2 ms_aboutGameScrollOffset = new Vector2(-225, -5);

    /// <summary>
    /// Static, so the parsed event list is shared by every panel instance and survives closing the
    /// panel until ClearEventNotice empties it.
    /// </summary>
    private static List<EventNotice> m_eventNotices = new List<EventNotice>();
    #endregion

    #region 是否自动播出公告
    private const string KeyOfNoticePushSetting = "key_of_notice_push_setting";
    /// <summary>
    /// Role id to the day the player chose to stop auto-opening; null until LoadSetting or a caller
    /// that needs it first builds it.
    /// </summary>
    private static Dictionary<string, DateTime> s_disableDay = null;

    /// <summary>
    /// Rebuilds s_disableDay from the stored "roleid_date;" string, keeping only entries stored
    /// today; an empty pref splits into one empty item, which fails the two-part test and is
    /// skipped.
    /// </summary>
    protected static void LoadSetting()
    {
        if (s_disableDay == null)
        {
            s_disableDay = new Dictionary<string, DateTime>();
        }
        s_disableDay.Clear();
        DateTime now = DateTime.Now;

        foreach (string item in PlayerPrefs.GetString(KeyOfNoticePushSetting, "").Split(';'))
        {
            string[] tis = item.Split('_');
            if (tis.Length == 2)
            {
                string roleid = tis[0];
                // An entry whose date cannot be read is skipped.
                DateTime date;
                if (!DateTime.TryParse(tis[1], out date))
                {
                    continue;
                }
                // For a stored date in the past this is true once the calendar day has changed:
                // stored on the 10th and read on the 11th of the same month gives 11 > 10, so the
                // entry is dropped.
                bool expire = now.Year > date.Year || now.Month > date.Month || now.Day > date.Day;
                if (roleid.Length > 0 && !expire)
                {
                    s_disableDay.Add(roleid, date);
                }
            }
        }
    }

    /// <summary>
    /// Serializes the whole dictionary again, so the stored string holds just the entries currently
    /// in memory; nothing is written while s_disableDay is null.
    /// </summary>
    protected static void SaveSetting()
    {
        if (s_disableDay != null)
        {
            string value = "";
            foreach (KeyValuePair<string, DateTime> d in s_disableDay)
            {
                // The date is written with DateTime's default ToString, which depends on the
                // current culture; LoadSetting reads it back with DateTime.TryParse under the same
                // culture.
                value += d.Key + "_" + d.Value + ";";
            }
            PlayerPrefs.SetString(KeyOfNoticePushSetting, value);
        }
    }

    /// <summary>
    /// Records today for the role, replacing any older entry so Add cannot meet an existing key,
    /// and persists at once.
    /// </summary>
    protected static void DisableAutoOpen(string roleid)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }
        if (s_disableDay.ContainsKey(roleid))
        {
            s_disableDay.Remove(roleid);
        }
        DateTime now = DateTime.Now;
        s_disableDay.Add(roleid, now);
        SaveSetting();
    }

    /// <summary>
    /// Returns true when the role has no entry; an entry from an earlier day is removed from memory
    /// only, not saved, and also yields true, while an entry from today yields false.
    /// </summary>
    public static bool CanAutoOpen(string roleid)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }
        DateTime value;
        if (s_disableDay.TryGetValue(roleid, out value))
        {
            DateTime now = DateTime.Now;
            bool out_out = now.Year > value.Year ||
                now.Month > value.Month ||
                now.Day > value.Day;
            if (out_out)
            {
                s_disableDay.Remove(roleid);
            }
            return out_out;
        }
        else
        {
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Cached server replies keyed by notice type byte, owned by GameNoticeData and shared with it.
    /// </summary>
    private Dictionary<byte, GS2U_XmlNoticeResponse> gameNoticeLists_GS
    {
        get
        {

            return GameNoticeData.Instance.noticeLists_GS;
        }
    }

    private int getPicNum
    {
        get
        {
            // Unity's integer Random.Range excludes the upper bound, so this yields 1 to 27.
            return UnityEngine.Random.Range(1, 28);
        }
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.Notice;
        }
    }

    protected override void OnUIResLoaded()
    {
        // Asks the platform for the activity text only when none is cached; OnUpdate copies it
        // into the label once it arrives.
        if (string.IsNullOrEmpty(GameNoticeData.activityNoticeMessage))
        {
            PlatformInterface.ReqNotice("activity");
        }

        if (rootTransform != null)
        {
            // InitPanelObj resolves every widget from tempTran, so OnStart depends on this having
            // been set here.
            tempTran = rootTransform;
            // Removing before adding keeps the handler registered once even if this runs again;
            // OnPreDestroy removes it.
            Game.Sig.Setting.slot_RecvSettingInfoEX -= GameEventListener;
            Game.Sig.Setting.slot_RecvSettingInfoEX += GameEventListener;
        }
    }

    protected override void OnStart()
    {
        // InitPanelFunc binds clicks to the objects InitPanelObj finds, and InitPanelObjFont
        // writes labels on them, so this order matters.
        InitPanelObj();
        InitPanelFunc();
        InitPanelObjFont();

        Transform chooseT = rootTransform.FindChild("Anchor/Offset/Choose");
        if (chooseT != null)
        {
            // The "don't push again" checkbox is offered only when OpenPanel marked the panel as
            // opened automatically.
            chooseT.gameObject.SetActive(m_autoOpened);
            UIEventListener.Get(chooseT.gameObject).onClick = OnClickChoose;
        }
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.Setting.slot_RecvSettingInfoEX -= GameEventListener;

        // Each loaded texture is unloaded and the reference cleared so the UITexture does not keep
        // the freed image.
        if (m_npcTexture1 != null)
        {
            Texture2D temp = m_npcTexture1.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref temp);
            m_npcTexture1.mainTexture = null;
        }

        if (m_npcTexture2 != null)
        {
            Texture2D temp = m_npcTexture2.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref temp);
            m_npcTexture2.mainTexture = null;
        }

        if (m_npcBGTexture != null)
        {
            Texture2D temp = m_npcBGTexture.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref temp);
            m_npcBGTexture.mainTexture = null;
        }

        if (m_cacheEventComponent != null)
        {
            m_cacheEventComponent.Release();
            m_cacheEventComponent = null;
        }


        // The opt-out is stored only when the player ticked the checkbox and the panel had opened
        // by itself; it is keyed by the local player's role id as text, and skipped when no scene
        // or player exists.
        if (m_disableNextPush)
        {
            if (m_autoOpened)
            {
                Scene scene = WorldState.activeScene;
                LocalPlayer localp = scene != null ? scene.GetLocalPlayer() : null;
                if (localp != null)
                {
                    DisableAutoOpen(localp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString());
                }
            }
        }
    }

    private float updateDelta = 1f;
    public override void OnUpdate()
    {
        // Throttles the body to about once per second: at 60 fps each frame subtracts about
        // 0.0167, so roughly 60 frames pass before it runs.
        updateDelta -= Time.deltaTime;
        if (updateDelta <= 0)
        {
            updateDelta = 1;
        }
        else
        {
            return;
        }

        #region Button_UpDate
        if (m_updateGameLabel != null)
        {
            m_updateGameLabel.ResizeCollider();
        }

        if (lblAboutGame != null)
        {
            // The activity text requested in OnUIResLoaded may arrive after the panel opened, so
            // it is filled in on a later tick when the label is still empty.
            if (string.IsNullOrEmpty(lblAboutGame.text) == true &&
                !string.IsNullOrEmpty(GameNoticeData.activityNoticeMessage))
            {
                lblAboutGame.text = GameNoticeData.activityNoticeMessage;
            }
        }
        #endregion
    }

    #region 初始化面板
    private void InitPanelObj()
    {
        m_textureNoticeNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/Texture_Notice");

        // Unlike the guarded lookups below, these use Find and GetComponent directly, so the
        // Texture_Notice node and its Page and Texture children must exist.
        m_texturePage = m_textureNoticeNode.transform.Find("Page").GetComponent<UIGrid>();
        m_noNotice = m_textureNoticeNode.transform.Find("Texture/NoNotice").gameObject;
        m_noticeTexture = m_textureNoticeNode.transform.Find("Texture").GetComponent<UITexture>();

        m_eventNoticeNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/Event_Notice");
        if (m_eventNoticeNode != null)
        {
            Transform m_eventNoticeNodeTrans = m_eventNoticeNode.transform;
            m_eventNoticeDragPanelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(m_eventNoticeNodeTrans, "DragPanel");
            m_eventNoticeFrameExtend = UIHelps.GetGameObject(m_eventNoticeNodeTrans, "ContentPanel/Frame_Extend");
            m_eventContentLabelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(m_eventNoticeNodeTrans, "ContentPanel/Frame_Content/DragableLabel_Component");
            m_eventContentLabel = UIHelps.RequireComponentInChild<UILabel>(m_eventNoticeNodeTrans, "ContentPanel/Frame_Content/DragableLabel_Component/Label");
        }


        m_aboutGameNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame");
        if (m_aboutGameNode != null)
        {
            Transform m_aboutGameNodeTrans = m_aboutGameNode.transform;
            m_aboutGameLabel = UIHelps.GetComponentInChild<UILabel>(m_aboutGameNodeTrans, "DragableLabel_Component/Label");
            if (m_aboutGameLabel != null)
            {
                // The label is disabled rather than hidden so ShowForApproval can re-enable it
                // later with the same widget.
                m_aboutGameLabel.enabled = showByCommand_qq;

                if (showByCommand_qq)
                {
                    m_aboutGameLabel.ResizeCollider();
                }
            }
            m_aboutGameLabelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(m_aboutGameNodeTrans, "DragableLabel_Component");
        }

        m_newGamePlayNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/New_GamePlay");

        m_newSubstanceNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/New_Substance");
        if (m_newSubstanceNode != null)
        {
            Transform m_newSubstanceTrans = m_newSubstanceNode.transform;
            m_updateGameLabelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(m_newSubstanceTrans, "DragableLabel_Component");
            m_updateGameLabel = UIHelps.GetComponentInChild<UILabel>(m_newSubstanceTrans, "DragableLabel_Component/Label");
        }

        m_closeBtn = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Other_Btn/Close_Button");
        m_B_closeBtn = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Other_Btn/B_Close_Button");

        m_activationCode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/ActivationCode_Btn");
        // The activation-code button starts visible only for developer builds; ShowForActCode can
        // turn it on afterwards.
        if (null != m_activationCode)
            m_activationCode.SetActive(LocalVersion.Instance.developer);

        m_feedBack = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FeedBack_Btn");

        #region Npc动态图
        m_npcBG = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG"); // 活动信息区
        m_npcBGTexture = UIHelps.GetComponentInChild<UITexture>(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG");
        m_npcPic1 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic1"); // 活动图标1
        m_npcPic2 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic2"); // 活动图标2
        m_npcTexture1 = UIHelps.GetComponentInChild<UITexture>(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic1"); // 活动图标1
        m_npcTexture2 = UIHelps.GetComponentInChild<UITexture>(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic2"); // 活动图标2
        #endregion

        #region 关于我们界面中的社交板块
        m_aboutGameSocialLabelTrans = tempTran.FindChild("Anchor/Offset/Contents/AboutGame/DragableLabel_Component"); // 社交组件Label

        //做审核的台湾客户端从这里开始
        m_FBFun_Btn = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FBFun_Btn_TW");
        m_Office_Btn_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/Office_Btn_TW");
        m_BAHA_Btn_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BAHA_Btn_TW");
        m_feedBack_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FeedBack_Btn_TW");
        m_activationCode_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/ActivationCode_Btn_TW");
        m_gameCenter_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/GameCenter_Btn_TW");

        //XMT平台
        m_FaceBook_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FaceBook_Btn_XMT");
        m_Community_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/Community_Btn_XMT");//官方社区
        m_FaceBook_Share_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FaceBook_Share_Btn_XMT");//每日Face Book分享图
        m_FaceBook_Invitation_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FacebookInvitation_Btn_XMT");//Facebook邀请
        #endregion
        // Assumes m_aboutGameNode was found, since it is dereferenced here without a null check.
        lblAboutGame = this.m_aboutGameNode.transform.Find("ContentPanel/Frame/DragableLabel/Label").GetComponent<UILabel>();//社区界面第一个文本框

        if (m_closeBtn != null)
        {
            UIEventListener.Get(m_closeBtn).onClick += this.ClosePanel_Click;
        }

        if (m_B_closeBtn != null)
        {
            UIEventListener.Get(m_B_closeBtn).onClick += this.ClosePanel_Click;
        }

        #region XMT平台界面初始化
        // These four buttons start hidden; nothing shown in this class turns them back on.
        if (m_FaceBook_Btn_XMT != null)
        {
            m_FaceBook_Btn_XMT.SetActive(false);
        }

        if (m_Community_Btn_XMT != null)
        {
            m_Community_Btn_XMT.SetActive(false);
        }

        if (m_FaceBook_Share_Btn_XMT != null)
        {
            m_FaceBook_Share_Btn_XMT.SetActive(false);
        }

        if (m_FaceBook_Invitation_Btn_XMT != null)
        {
            m_FaceBook_Invitation_Btn_XMT.SetActive(false);
        }
        #endregion

        #region 渲染整个活动内容
        RefreshEventNotice();
        #endregion

        #region 渲染图片活动
        // Builds the picture carousel last, after m_texturePage and m_noticeTexture have been
        // resolved above.
        InitPicNotice();
        #endregion
    }

    private void InitPanelFunc()
    {
        // Asks for both notice types, sending the sign of the copy already held in GameNoticeData,
        // or an empty sign when none is held for that type.
        U2GS_XmlNoticeRequest request = new U2GS_XmlNoticeRequest();
        request.m_type = 2; // 活动
        request.m_sign = GetSignByType(request.m_type);
        Networker.Instance.SendMessage(request);

        request = new U2GS_XmlNoticeRequest();
        request.m_type = 1; // 更新
        request.m_sign = GetSignByType(request.m_type);
        Networker.Instance.SendMessage(request);

        #region 意见反馈
        UIHelps.SetUIEventVoidDelegate(this.m_feedBack, this.OnClick_FeedBack);
        #endregion

        #region 礼品码
        UIHelps.SetUIEventVoidDelegate(this.m_activationCode, this.OnClick_ActivationCode);
        #endregion

        #region 台湾版本
        // The same activation-code handler serves both the default and the alternate activation
        // button.
        UIHelps.SetUIEventVoidDelegate(this.m_FBFun_Btn, this.OnClick_FBFunBtn);
        UIHelps.SetUIEventVoidDelegate(this.m_feedBack_TW, this.OnClick_FeedBackBtn_TW);
        UIHelps.SetUIEventVoidDelegate(this.m_Office_Btn_TW, this.OnClick_OfficeBtn_TW);
        UIHelps.SetUIEventVoidDelegate(this.m_BAHA_Btn_TW, this.OnClick_BAHABtn_TW);
        UIHelps.SetUIEventVoidDelegate(this.m_activationCode_TW, this.OnClick_ActivationCode);
        UIHelps.SetUIEventVoidDelegate(this.m_gameCenter_TW, this.OnClick_GameCenter_TW);
        #endregion
    }

    private void InitPanelObjFont()
    {
        // WriteTitle puts the same text on a tab's normal and highlighted labels.
        WriteTitle(m_eventNoticeNode, TextManager.GetText_S(TextDef.gameNotice_eventNotice));
        WriteTitle(m_aboutGameNode, TextManager.GetText_S(TextDef.gameNotice_aboutGame));
        WriteTitle(m_newGamePlayNode, TextManager.GetText_S(TextDef.gameNotice_newGamePlay));
        WriteTitle(m_newSubstanceNode, TextManager.GetText_S(TextDef.gameNotice_newSubstance));

        WriteChildLabel(m_activationCode, TextManager.GetText_S(TextDef.notice_AboutGame_ActivationCode));
        WriteChildLabel(m_feedBack, TextManager.GetText_S(TextDef.notice_AboutGame_FeedBack));
        // Dereferenced without a null check, so the social label node must exist.
        WriteChildLabel(m_aboutGameSocialLabelTrans.gameObject, TextManager.GetText_S(TextDef.notice_AboutGame_Socialization));

        WriteChildLabel(m_FBFun_Btn, TextManager.GetText_S(TextDef.notice_AboutGame_FBFun));
        WriteChildLabel(m_Office_Btn_TW, TextManager.GetText_S(TextDef.notice_AboutGame_OfficeSite));
        WriteChildLabel(m_BAHA_Btn_TW, TextManager.GetText_S(TextDef.notice_AboutGame_BAHA));
        WriteChildLabel(m_activationCode_TW, TextManager.GetText_S(TextDef.notice_AboutGame_ActivationCode));
        WriteChildLabel(m_feedBack_TW, TextManager.GetText_S(TextDef.notice_AboutGame_FeedBack));
        WriteChildLabel(m_gameCenter_TW, TextManager.GetText_S(TextDef.notice_AboutGame_GameCenter));
    }
    #endregion

    private void ClosePanel_Click(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// 接收Gs活动信息,然后渲染相应的活动出现在页面下
    /// </summary>
    /// <param name="data"></param>
    public void OnXmlNoticeResponse(GS2U_XmlNoticeResponse data)
    {
        // Replies that come before the UI loaded or after it closed are dropped and not cached.
        if (this.hasLoaded == false ||
            this.hasClosed == true)
            return;

        // Cached before parsing because InitEventNoticesList and GetSignByType read the reply back
        // from GameNoticeData.
        GameNoticeData.Instance.SetNoticeData(data);

        if (data.m_type == (int)GS2U_XmlNoticeResponse.Type.ACTIVE)
        {
            // Clears the old list and destroys old rows before rebuilding from the newly cached
            // reply.
            ClearEventNotice();
            InitEventNoticesList();
            RefreshEventNotice();
        }

        #region --更新内容--
        if (data.m_type == (int)GS2U_XmlNoticeResponse.Type.UPDATE)
        {
            if (m_updateGameLabel != null && string.IsNullOrEmpty(data.m_content) == false)
            {
                // Only a non-empty result from GetNewSubstanceContent replaces the text, so a
                // malformed reply leaves the previous update text showing.
                string _content = GetNewSubstanceContent(data.m_content);
                if (string.IsNullOrEmpty(_content) == false)
                {
                    m_updateGameLabel.text = Cfgserverstrings.ParseNotice(_content);
                    m_updateGameLabel.color = new Color(95f, 62f, 33f);
                    m_updateGameLabel.ResizeCollider();
                }
            }
        }
        #endregion
    }

    private void OnClickChoose(GameObject go)
    {
        // Each click flips the flag, and the Select mark mirrors it so the tick shows whether the
        // opt-out will be saved on close.
        m_disableNextPush = !m_disableNextPush;
        Transform select = rootTransform.FindChild("Anchor/Offset/Choose/Select");
        if (select)
        {
            select.gameObject.SetActive(m_disableNextPush);
        }
    }

    /// <summary>
    /// 初始化活动
    /// </summary>
    private void InitEventNoticesList()
    {
        GS2U_XmlNoticeResponse _ed = null;
        // Does nothing when no ACTIVE reply is cached; otherwise the list is cleared first so
        // entries are not appended twice.
        if (this.gameNoticeLists_GS.TryGetValue((Byte)GS2U_XmlNoticeResponse.Type.ACTIVE, out _ed))
        {
            ClearEventNotice();

            if (_ed != null)
            {
                string _content = _ed.m_content;
                if (string.IsNullOrEmpty(_content) == false)
                {
                    #region --读取从GS 解析到的JSON内容--
                    // Expects an array of objects, each with active_name, desc and items fields
                    // read through the static node-name constants.
                    SimpleJSON.JSONNode _jsData = SimpleJSON.JSON.Parse(_content);
                    if (_jsData != null)
                    {
                        SimpleJSON.JSONNode _jsContent = null;
                        for (int jasonSiteIndex = 0; jasonSiteIndex < _jsData.Count; jasonSiteIndex++)
                        {
                            _jsContent = _jsData[jasonSiteIndex];

                            if (_jsContent != null)
                            {
                                EventNotice _eN = new EventNotice();
                                _eN.title = Cfgserverstrings.ParseNotice((string)_jsContent[msr_eventNotice_activeNode]);
                                _eN.content = Cfgserverstrings.ParseNotice((string)_jsContent[msr_newSubstance_descNode]);

                                SimpleJSON.JSONNode _jsItems = _jsContent[msr_newSubstance_itemsNode];
                                // An event is added to m_eventNotices only inside this branch, so
                                // an entry whose items node is null is left out entirely.
                                if (_jsItems != null)
                                {
                                    DictionaryOptimised_NormalType<uint, int> _dTemp = new DictionaryOptimised_NormalType<uint, int>();
                                    for (int _itemsInex = 0; _itemsInex < _jsItems.Count; _itemsInex++)
                                    {
                                        SimpleJSON.JSONNode _item = _jsItems[_itemsInex];
                                        if (_item != null)
                                        {
                                            uint _itemID;
                                            int _itemCount;
                                            if (uint.TryParse((string)_item["item_id"], out _itemID) && int.TryParse((string)_item["item_num"], out _itemCount))
                                            {
                                                _dTemp[_itemID] = _itemCount;
                                            }
                                            // This runs once for every entry in the items array,
                                            // so the same key is set repeatedly to the shared
                                            // _dTemp, which holds every parsed item. Entries whose id or
                                            // count fail to parse are left out of _dTemp, and a
                                            // repeated item id keeps the last count.
                                            _eN.items[(Byte)GS2U_XmlNoticeResponse.NoticeType.ITEM] = _dTemp;
                                        }
                                    }
                                    m_eventNotices.Add(_eN);
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }
    }

    private void UpdateToggleLblColor()
    {
        foreach (var toggle in toggles)
        {
            if (toggle != null)
            {
                // Each toggle must have a DragVieweContent child, because FindChild's result is
                // used without a null check.
                UILabel lbl = toggle.transform.FindChild("DragVieweContent").GetComponent<UILabel>();
                if (lbl != null)
                {
                    lbl.color = toggle.value ? selectColor : normalColor;
                }
            }
        }
    }

    private Texture2D m_loadedPicTexture = null;

    /// <summary>
    /// Does nothing if the file is missing; otherwise the texture starts at 1x1 and LoadImage
    /// resizes it to the decoded image.
    /// </summary>
    private void _LoadTexture(string path, UITexture trans)
    {
        if (File.Exists(path))
        {
            Texture2D temp = new Texture2D(1, 1, TextureFormat.RGB24, false);
            temp.filterMode = FilterMode.Trilinear;
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                temp.LoadImage(bytes);
            }
            trans.mainTexture = temp;
            // The previous texture is destroyed only after the widget points at the new one, so at
            // most one decoded picture is held at a time.
            if (m_loadedPicTexture != null)
            {
                UnityEngine.Object.Destroy(m_loadedPicTexture);
            }
            m_loadedPicTexture = temp;
        }
    }

    /// <summary>
    /// 图片活动
    /// </summary>
    private void InitPicNotice()
    {
        // Counts the notices whose image file is on disk and shows one page toggle per such
        // notice, reusing existing children first.
        List<Picture_notice> imageNotices = LoginLogic.Instance.loginInfo.m_picNotice;
        Picture_notice temp = new Picture_notice();
        int count = imageNotices != null ? imageNotices.Count : 0;
        int usedCount = 0;
        for (int i = 0; i < count; i++)
        {
            if (File.Exists(LoginLogic.Instance.GetFullPath(imageNotices[i])))
            {
                if (i < m_texturePage.transform.childCount)
                {
                    m_texturePage.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    // Extra toggles are cloned from the first child, so the Page grid must hold at
                    // least one template child.
                    GameObject go = UnityEngine.Object.Instantiate(m_texturePage.transform.GetChild(0).gameObject, m_texturePage.transform) as GameObject;
                    go.SetActive(true);
                }

                usedCount += 1;
            }
        }

        // With no usable image the "no notice" placeholder shows and the page row hides; otherwise
        // press and drag handlers are attached.
        if (count == 0 || usedCount == 0)
        {
            m_noNotice.SetActive(true);
            m_texturePage.gameObject.SetActive(false);
        }
        else
        {
            UIEventListener listener = UIEventListener.Get(m_noticeTexture.gameObject);
            listener.onPress = OnPressTexture;
            listener.onDrag = onDragTexture;
            // Example: three notices with files present give three active toggles and a visible
            // page row; a single image hides the row since there is nothing to page through.
            m_texturePage.gameObject.SetActive(usedCount > 1);
            m_texturePage.Reposition();
            LoadPicNotice(m_curShowTextureSite);
        }
    }

    /// <summary>
    /// Loads the image for index, ticks the matching page toggle and stores the notice as the
    /// listener parameter that OpenWebURL reads on a tap.
    /// </summary>
    private void LoadPicNotice(int index)
    {
        List<Picture_notice> imageNotices = LoginLogic.Instance.loginInfo.m_picNotice;
        _LoadTexture(LoginLogic.Instance.GetFullPath(imageNotices[index]), m_noticeTexture);
        m_texturePage.transform.GetChild(index).GetComponent<UIToggle>().SetValue(true);
        UIEventListener.Get(m_noticeTexture.gameObject).parameter = imageNotices[index];
    }

    private bool pressTexture = false;
    private bool changed = false;
    private float dragMove = 0;
    private float clickDistance = 20;
    private float dragDistance = 100;
    /// <summary>
    /// Press and release both reset dragMove; on release, a total horizontal movement under
    /// clickDistance counts as a tap and opens the notice's link.
    /// </summary>
    private void OnPressTexture(GameObject go, bool isPress)
    {
        pressTexture = isPress;
        if (!pressTexture)
        {
            changed = false;
            if (Mathf.Abs(dragMove) < clickDistance)
            {
                OpenWebURL();
            }
        }
        dragMove = 0;
    }

    private void onDragTexture(GameObject go, Vector2 v)
    {
        // changed limits each press to one page turn; it is cleared on release.
        if (!changed)
        {
            dragMove += v.x;
            // Example: drag steps of -40, -40 and -30 add up to -110, below -100, so the next
            // picture loads, capped at the last list index.
            if (dragMove < -dragDistance)
            {
                changed = true;
                m_curShowTextureSite = Mathf.Min(++m_curShowTextureSite, LoginLogic.Instance.loginInfo.m_picNotice.Count - 1);
                LoadPicNotice(m_curShowTextureSite);
            }
            else if (dragMove > dragDistance)
            {
                changed = true;
                // A rightward drag past dragDistance goes back one picture, stopping at index 0.
                m_curShowTextureSite = Mathf.Max(--m_curShowTextureSite, 0);
                LoadPicNotice(m_curShowTextureSite);
            }
        }
    }

    private void OpenWebURL()
    {
        // The parameter holds the notice that LoadPicNotice set, so the link always matches the
        // picture on screen.
        Picture_notice _url = UIEventListener.Get(m_noticeTexture.gameObject).parameter as Picture_notice;
        if (_url != null && !string.IsNullOrEmpty(_url.m_target))
        {
            Application.OpenURL(_url.m_target);
        }
    }

    private void RefreshEventNotice()
    {
    }

    /// <summary>
    /// Shared state for the cached ForEach delegates: m_count numbers reward slots across every
    /// item type, m_itemType holds the type being walked, m_noticeData the notice.
    /// </summary>
    private int m_count = 0;
    private NoticePanel.EventNotice m_noticeData;
    private byte m_itemType;
    /// <summary>
    /// Appends the notice's title and body to the content label, then shows the reward frame and
    /// lays out one slot per item, or hides the frame when there are no items.
    /// </summary>
    private void FillEventNoticeDataToUI(NoticePanel.EventNotice noticeData)
    {
        if (noticeData != null)
        {
            #region 加载面板右方的文字
            FillContent_Label(noticeData.title + "\n" + noticeData.content + "\n");

            if (noticeData.items == null || noticeData.items.Count == 0)
            {
                #region 隐藏 当前页面内的奖励框
                if (m_eventNoticeFrameExtend != null)
                {
                    NGUITools.SetActive(m_eventNoticeFrameExtend, false);
                }
                #endregion
            }
            else
            {
                #region 启用 当前页面内的奖励框
                if (m_eventNoticeFrameExtend != null)
                {
                    NGUITools.SetActive(m_eventNoticeFrameExtend, true);

                    // Reset before walking the items so the first reward goes to slot 0;
                    // m_noticeData must be set before ForEach because the cached delegate reads
                    // it.
                    m_count = 0;
                    m_noticeData = noticeData;

                    noticeData.items.ForEach(action_ItemForeach);
                }
                #endregion
            }
            #endregion
        }
    }

    private void FillContent_Label(string contentStr)
    {
        if (m_eventContentLabel != null)
        {
            // Text is appended, not replaced, and the parent scroll view is reset so the new
            // content starts at the top.
            m_eventContentLabel.text += contentStr;
            if (m_eventContentLabel.parent != null)
            {
                UIScrollView _sc = m_eventContentLabel.parent.GetComponent<UIScrollView>();
                if (_sc != null)
                {
                    _sc.ResetPosition();
                }
            }

            m_eventContentLabel.ResizeCollider();
        }
    }

    private System.Action<byte, DictionaryOptimised_NormalType<uint, int>> _action_ItemForeach = null;
    /// <summary>
    /// Built once and reused, so every call walks item types without allocating a new closure; it
    /// passes state through fields instead of captured locals.
    /// </summary>
    private System.Action<byte, DictionaryOptimised_NormalType<uint, int>> action_ItemForeach
    {
        get
        {
            if (_action_ItemForeach == null)
            {
                _action_ItemForeach = new System.Action<byte, DictionaryOptimised_NormalType<uint, int>>((_k, _v) =>
                {
                    m_itemType = _k;
                    DictionaryOptimised_NormalType<uint, int> _itemsList = m_noticeData.items[m_itemType];
                    if (_itemsList != null)
                    {
                        _itemsList.ForEach(action_FillContent_Extend);
                    }
                });
            }
            return _action_ItemForeach;
        }
    }

    private System.Action<uint, int> _action_FillContent_Extend = null;
    /// <summary>
    /// Lays out one reward per item and advances m_count, so with two types of two items each the
    /// slots run 0 to 3.
    /// </summary>
    private System.Action<uint, int> action_FillContent_Extend
    {
        get
        {
            if (_action_FillContent_Extend == null)
            {
                _action_FillContent_Extend = new Action<uint, int>((_itemKey, _itemVal) =>
                    {
                        FillContent_Extend(m_itemType, _itemKey, _itemVal, m_count);
                        m_count++;
                    });
            }
            return _action_FillContent_Extend;
        }
    }

    /// <summary>
    /// 奖励框内容
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="itemID"></param>
    /// <param name="itemCount"></param>
    /// <param name="index"></param>
    private void FillContent_Extend(Byte itemType, uint itemID, int itemCount, int index)
    {
        // Rewards are created under RewardsView, which must exist under the reward frame because
        // FindChild's result is dereferenced.
        GameObject itemPossGrid = m_eventNoticeFrameExtend.transform.FindChild("RewardsView").gameObject;
        if (itemPossGrid != null)
        {
            GameObject itemSlot = ItemSet.SetItem(itemPossGrid, (int)itemID, (uint)itemCount, false);
            {
                if (itemSlot != null)
                {
                    // Example: index 2 gives x = -185 + 100 * 2 = 15 and y = 0, which the next
                    // lines place at (15, -18).
                    int[,] _pos = GetRewardsGridPosByIndex(index);

                    itemSlot.transform.localPosition = new Vector2(_pos[0, 0], _pos[0, 1]);
                    itemSlot.transform.localPosition += new Vector3(0f, -18f, 0);
                    // 往下移18
                    UIScrollView dragScoll = itemPossGrid.GetComponent<UIScrollView>();
                    // Drag forwarding and an 85 by 85 collider are added only when RewardsView has
                    // a scroll view.
                    if (dragScoll != null)
                    {
                        // 当前节点节点可以拖拽
                        UIDragScrollView comDravView = itemSlot.AddComponent<UIDragScrollView>();
                        if (comDravView != null)
                        {
                            comDravView.scrollView = dragScoll;
                        }

                        // 添加碰撞组件
                        BoxCollider comBoxCollider = itemSlot.AddComponent<BoxCollider>();
                        if (comBoxCollider != null)
                        {
                            comBoxCollider.center = Vector3.zero;
                            comBoxCollider.size = new Vector3(85f, 85f, 0f);
                        }
                    }

                    // The lambda captures itemID and itemSlot, so each slot shows tips for its own
                    // item.
                    UIEventListener.Get(itemSlot).onClick += (_go) =>
                    {
                        BaseTips.Instance.TipsPanelShow((int)itemID, itemSlot);
                    };
                   
                }
            }
        }
    }

    /// <summary>
    /// Empties the shared event list and destroys the rows under DragPanel's Grid; Unity's Destroy
    /// takes effect at frame end, so the child count stays stable while the loop runs.
    /// </summary>
    private void ClearEventNotice()
    {
        m_eventNotices.Clear();
        GameObject grid = m_eventNoticeDragPanelScrollView.transform.FindChild("Grid").gameObject;
        if (grid != null)
        {
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                GameObject.Destroy(grid.transform.GetChild(i).gameObject);
            }
        }
        FillContent_Label(string.Empty);
    }

    public void ShowForApproval(bool toShow)
    {

        // The static flag is kept so a panel built later reads it in InitPanelObj.
        showByCommand_qq = toShow;
        if (m_aboutGameLabel != null)
        {
            m_aboutGameLabel.enabled = showByCommand_qq;
            m_aboutGameLabel.color = new Color(95f, 62f, 33f);

            if (showByCommand_qq)
            {
                m_aboutGameLabel.ResizeCollider();

            }
        }
    }

    public void ShowForActCode(bool toShow)
    {
        showByCommand_actCode = toShow;
        if (m_activationCode != null)
        {
            // The button stays visible for developer builds regardless of the command.
            m_activationCode.SetActive(LocalVersion.Instance.developer || showByCommand_actCode);
        }
    }

    #region 关于我们界面的按钮响应
    private void OnClick_FeedBack(GameObject go)
    {
        FeedbackPanel.Open();
    }

    private void OnClick_ActivationCode(GameObject go)
    {
        // Developer builds open the support site in the browser.
        if (LocalVersion.Instance.developer)
        {
            Application.OpenURL(msr_tw_reportCenterSite);
        }
        else
        {
            var activationPanel = SinglePanelMgr.Instance.activationCodeInputPanel;
        }
    }

    private void OnClick_FBFunBtn(GameObject go)
    {
    }

    private void OnClick_OfficeBtn_TW(GameObject go)
    {
    }

    private void OnClick_BAHABtn_TW(GameObject go)
    {
    }

    private void OnClick_FeedBackBtn_TW(GameObject go)
    {
        // 由于台湾审核要求不允许跳转外链,关闭相应功能
        SinglePanelMgr.Instance.MessagePanel(
            MsgType.SystemPrompt,
            TextManager.GetText_S(TextDef.personality_noPicFunc),
            btnOne: null,
            btnTwo: null,
            depth: 0,
            setPriority: MsgPriority.Low,
            isNeedClose: true,
            isMask: true);
    }

    private void OnClick_GameCenter_TW(GameObject go)
    {
        PlatformInterface.OpenGameCenter();
    }

    #endregion

    /// <summary>
    /// Returns true on the first call in a frame and false on any later call in the same frame;
    /// _frameCount starts at -1 so the first call ever succeeds.
    /// </summary>
    private bool FrameCounterCheckSucc()
    {
        bool _out = _frameCount != Time.frameCount;
        if (_out)
        {
            _frameCount = Time.frameCount;
        }
        return _out;
    }

    private int _frameCount = -1;

    #region 分节线
    /// <summary>
    /// Reads text and color from a JSON object; a reply that does not parse or is not an object
    /// yields an empty string, which OnXmlNoticeResponse treats as nothing to show.
    /// </summary>
    private string GetNewSubstanceContent(string jsonContent)
    {
        SimpleJSON.JSONNode _jsData = SimpleJSON.JSON.Parse(jsonContent);
        if (_jsData != null)
        {
            JSONClass _jsClass = _jsData as JSONClass;
            if (_jsClass != null)
            {
                string _content = (string)_jsClass[msr_newSubstance_textNode];
                string _colorContent = (string)_jsClass[msr_newSubstance_colorNode];
                int _colorVal = 0;
                if (int.TryParse(_colorContent, out _colorVal))
                {
                    // The color field, when numeric, is the colour the text is shown in;
                    // otherwise the text is used as is.
                    return EasyMath.DecodeUInt32ToString(_content, _colorVal);
                }
                else
                {
                    return _content;
                }
            }
        }
        return string.Empty;
    }

    private GameObject AddChildScrollViewComponent(GameObject parent, UIScrollView dragScroll, object data, int index = 0, UIEventListener.VoidDelegate func = null)
    {
        // Returns null without adding anything when the cache has no template to hand out.
        GameObject cacheGo = m_cacheEventComponent.GetCacheData();
        if (cacheGo == null)
        {
            return null;
        }

        // The new row goes under the parent's Grid child, which must exist.
        GameObject go = NGUITools.AddChild(parent.transform.FindChild("Grid").gameObject, cacheGo);
        // 设置组件名
        if (go != null)
        {
            go.name = "tempComponent";
            // 设置组件的可滚动
            UIDragScrollView comDragSV = go.GetComponent<UIDragScrollView>();
            if (comDragSV != null)
            {
                if (dragScroll != null)
                {
                    comDragSV.scrollView = dragScroll;
                }
            }

            // 附带功能
            if (func != null)
            {
                UICustomDataHolder.Get(go).data = data;
                UIEventListener.Get(go).onClick += func;
            }
        }

        return go;
    }

    /// <summary>
    /// Forces vertical movement, recentres the content, cancels the current local offset, then
    /// applies the given offset, so repeated calls give the same position.
    /// </summary>
    private void SetScrollViewOffsetManually(UIScrollView scrollView, Vector2 offset)
    {
        if (scrollView != null)
        {
            scrollView.movement = UIScrollView.Movement.Vertical;
            scrollView.relativePositionOnReset = new Vector2(0.5f, 0.5f);
            scrollView.ResetPosition();
            scrollView.MoveRelative(-scrollView.transform.localPosition);
            scrollView.MoveRelative(offset);
        }
    }

    private void RefreshAllScrollViewOffset()
    {
        SetScrollViewOffsetManually(m_eventContentLabelScrollView, ms_eventScrollOffset);
        SetScrollViewOffsetManually(m_aboutGameLabelScrollView, ms_aboutGameScrollOffset);
    }

    /// <summary>
    /// Grows the cached positions up to index on demand: x = -185 + 100 * i with y = 0; from an
    /// empty list, index 2 adds rows for 0, 1 and 2 at -185, -85 and 15.
    /// </summary>
    private int[,] GetRewardsGridPosByIndex(int index)
    {
        if (m_rewardsGrid != null)
        {
            if (index > m_rewardsGrid.Count - 1)
            {
                int _lastIndex = m_rewardsGrid.Count - 1;
                if (index > _lastIndex)
                {
                    for (int _siteInex = m_rewardsGrid.Count; _siteInex < (index + 1); _siteInex++)
                    {
                        m_rewardsGrid.Add(new int[,] { { m_rewardsGrid_startPos[0, 0] + m_rewardsGrid_width * _siteInex, 0 } });
                    }
                }
            }

            return m_rewardsGrid[index];
        }
        else
        {
            return m_rewardsGrid_startPos;
        }
    }

    private void WriteTitle(GameObject node, string title)
    {
        if (node != null)
        {
            Transform markTrans = node.transform.FindChild("Button/Mark");
            Transform highLightTrans = node.transform.FindChild("Button/High_Light/Label");

            // The title is written only when both the Mark and High_Light labels exist.
            if (markTrans != null && highLightTrans != null)
            {
                UILabel markLabel = markTrans.GetComponent<UILabel>();
                UILabel highLightLabel = highLightTrans.GetComponent<UILabel>();
                if (markLabel != null && highLightLabel != null)
                {
                    markLabel.text = title;
                    highLightLabel.text = title;
                }
            }
        }
    }

    private void WriteChildLabel(GameObject node, string lebelStr)
    {
        if (node != null)
        {
            Transform labelTrans = node.transform.FindChild("Label");
            if (labelTrans != null)
            {
                UILabel label = labelTrans.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = lebelStr;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the sign of the cached reply for this notice type, or an empty string when none is
    /// cached.
    /// </summary>
    private string GetSignByType(byte type)
    {
        string _out = string.Empty;
        GS2U_XmlNoticeResponse _v = null;
        if (this.gameNoticeLists_GS.TryGetValue(type, out _v))
        {
            _out = _v.m_sign;
        }
        return _out;
    }

    public delegate void MyFunc();
    /// <summary>
    /// As an iterator this calls funcA on the first step, waits waitTime seconds of scaled time,
    /// then calls funcB; either callback may be null.
    /// </summary>
    private IEnumerator FuncDoFunc(MyFunc funcA, float waitTime, MyFunc funcB)
    {
        if (funcA != null)
        {
            funcA();
        }
        yield return new WaitForSeconds(waitTime);
        if (funcB != null)
        {
            funcB();
        }
    }

    private static bool GetBool(uint value)
    {
        // Only 1 counts as true; 0 and every other value give false.
        return value == 1;
    }

    /// <summary>
    /// Stores the flag for future panels and applies it at once to an open panel if one exists.
    /// </summary>
    public static void SetShowByCommand(uint value)
    {
        showByCommand_qq = GetBool(value);

        NoticePanel _noticePanel = UIManager.Instance.FindUISceneByType<NoticePanel>();
        if (_noticePanel != null)
        {
            _noticePanel.ShowForApproval(showByCommand_qq);
        }
    }

    public static void SetShowByCommand_ActCode(uint value)
    {
        showByCommand_actCode = GetBool(value);

        NoticePanel _noticePanel = UIManager.Instance.FindUISceneByType<NoticePanel>();
        if (_noticePanel != null)
        {
            _noticePanel.ShowForActCode(showByCommand_actCode);
        }
    }

    #region for assets
    private void NpcBGTextureLoad(UnityEngine.Object _texture)
    {
        if (m_npcBGTexture != null && _texture != null)
        {
            // Replaces the field only when the loaded object is itself a UITexture.
            UITexture temp = _texture as UITexture;
            if (temp != null)
            {
                m_npcBGTexture = temp;
            }
        }
    }

    private void NpcTexture1Load(UnityEngine.Object _texture)
    {
        if (m_npcTexture1 != null && _texture != null)
        {
            UITexture temp = _texture as UITexture;
            if (temp != null)
            {
                m_npcTexture1 = temp;
            }
        }
    }

    private void NpcTexture2Load(UnityEngine.Object _texture)
    {
        if (m_npcTexture2 != null && _texture != null)
        {
            UITexture temp = _texture as UITexture;
            if (temp != null)
            {
                m_npcTexture2 = temp;
            }
        }
    }
    #endregion

    /// <summary>
    /// Sets m_autoOpened on the panel that SinglePanelMgr provides; any non-zero value marks it as
    /// opened automatically, which shows the checkbox and lets OnPreDestroy save the opt-out.
    /// </summary>
    public static void OpenPanel(int autoOpen = 0)
    {
        NoticePanel instance = SinglePanelMgr.Instance.noticePanel;
        if (instance)
        {
            instance.m_autoOpened = autoOpen != 0;
        }
    }

    public static void LogToFile(string msg)
    {
        ULogFile sharedInstance = ULogFile.sharedInstance;
        // Every message is prefixed with the panel name and written to the RunningLog channel.
        var tempString = string.Format("NoticePanel.LOG -- {0}", msg);
        sharedInstance.LogEx("RunningLog", tempString);
    }

    #region GameNoticeData
    private void GameEventListener(GameSettingData.GameSettingType type)
    {
    }
    #endregion
}
