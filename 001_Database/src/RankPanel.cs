/*
 * Shows game leaderboards with a 3D preview of the selected entry. Rank lists keyed by rank type
 * and appearance data keyed by role ID live in static caches, so they survive closing and
 * reopening the panel. SetRankInfo and SetRankProp fill these caches from server messages, and a
 * cache miss sends a request. The signals those two methods emit bring the open panel back in to
 * rebuild the list or the model. Choosing a type fills rows through a coroutine and sets the local
 * player's own rank row. One click on a row loads a pet or player model; a second click opens an
 * interaction panel. While a detail or mail panel is open, OnUpdate keeps the model hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Database;
using Friends;
using MountAndPet;
using PelnoTra;
using Network;
using Network.Messages;
using Res;
using Guild;
using PelroTo;
using UnityEngine;

class RankPanel : MaximizeBasePanel
{
    #region 第三方信息面板相关
    /// <summary>
    /// Panels whose opening should hide the preview model, matched by type name; OnUIResLoaded
    /// fills the list and OnUpdate polls it only while m_isCheckPanel is set.
    /// </summary>
    List<ThirdPanel> m_trdPanel = new List<ThirdPanel>();
    /// <summary>
    /// Remembers whether the last poll found the named panel open, so the model is hidden or shown
    /// only when that state changes, not on every frame.
    /// </summary>
    private class ThirdPanel
    {
        public bool isOpen = false;
        public string name = "";
        public ThirdPanel(bool opened, string name)
        {
            isOpen = opened;
            this.name = name;
        }
    }
    #endregion
    #region 成员变量
    /// <summary>
    /// The integer values are used as keys of s_rank, as ids passed to Cfgrank.Get and as the type
    /// byte in requests; None (-1) means no type was asked for when opening.
    /// </summary>
    public enum TRankType    //对应数据库表RankType
    {
        None = -1,
        Level = 1,//等级
        Money = 2,//财富
        Title = 3,//称号
        Force = 4,//实力    
        Pet = 5,//宠物
        Achievement = 6,//成就
        Praise = 7,//赞美
        Guild = 8,//帮会
        King = 9,//行会城战
        WarriorTrial = 10,//勇士试炼
        PetPVPPoint = 11,//宠物PVP
        Evil = 12,//罪恶
        GuildBattle = 13,//帮会战
        Charm = 14,//魅力榜
        BattleRoyale = 15,//职业大赛
        Homepopularity = 16,//家园人气排行
        End = 17,//最大值
    }

    /// <summary>
    /// Cached appearance of one ranked player, built in SetRankProp; time is the Time.time at
    /// caching and GetPros uses it to decide when to ask again.
    /// </summary>
    class RankPlayerProps
    {
        public float time;
        public UInt64 code;
        public UInt32 career;
        public SByte race;
        public SByte sex;
        public Int32 head = 1;
        public Int32 wingLevel;
        public List<PlayerEquipLevel> levels;
        /// <summary>
        /// Smallest m_level among levels, or 0 when levels is null; for example levels 5, 3, 8 give
        /// 3, and an empty list returns the starting value 100000.
        /// </summary>
        public int minLevel
        {
            get
            {
                if (levels == null) return 0;
                int result = 100000;
                for (int i = 0; i < levels.Count; ++i)
                {
                    if (result > levels[i].m_level)
                        result = levels[i].m_level;
                }
                return result;
            }
        }

        public List<PlayerEquip> props;
        public List<int> fashionIDs;
    }


    /// <summary>
    /// Entry of the row currently selected; the preview model, OnRecvRankProp and the interaction
    /// options all read it.
    /// </summary>
    private RankInfo m_curRank;
    private UIGrid m_rankGrid;
    private GameObject m_giftBtn;
    /// <summary>
    /// Bg transform of the highlighted row; its "Sel" sprite is switched off before another row
    /// takes its place.
    /// </summary>
    private Transform m_selectRank;
    /// <summary>
    /// Pet model instance from the pool; player models are held in m_roleSkin instead, and
    /// UnloadModel releases both.
    /// </summary>
    private Transform m_model;
    private UILabel m_rankParam;
    private Transform m_cache;
    private bool m_isOpenChat = false;
    /// <summary>
    /// Set by the CheckInfo option so OnUpdate starts polling m_trdPanel; SetModelVisible sets it
    /// to the opposite of the new visibility, which ends polling once the model is shown again.
    /// </summary>
    private bool m_isCheckPanel = false;

    private UILabel m_state;
    private UISprite m_flag;
    private Career m_curModelCarrer = Career.Undefine;
    private PlayerSkinUI m_roleSkin;

    /// <summary>
    /// Index of the next row the fill coroutine will set up; LoadRank resets it to 0 before
    /// starting the coroutine.
    /// </summary>
    private int LoadIdex = 0;
    /// <summary>
    /// Handle of the running row-fill coroutine, stopped whenever the list is rebuilt so two fills
    /// never write the same rows.
    /// </summary>
    private Coroutine LoadThead;

    private bool ischanged = false;

    private float m_nameOriPosY = -18f;

    /// <summary>
    /// Static, so cached appearances outlive the panel; only ClearData(0) empties it, and single
    /// entries are replaced by SetRankProp.
    /// </summary>
    private static Dictionary<UInt64, RankPlayerProps> s_props = new Dictionary<ulong, RankPlayerProps>();
    /// <summary>
    /// Rank lists by rank type, each sorted ascending by m_rankSort in SetRankInfo; an empty list
    /// marks a type the server answered with no data.
    /// </summary>
    private static Dictionary<int, List<RankInfo>> s_rank = new Dictionary<int, List<RankInfo>>();
    /// <summary>
    /// Static so Open can record the requested type before the panel instance exists; InitTypeList
    /// reads it to choose the preselected toggle.
    /// </summary>
    private static TRankType m_seleckRankType = TRankType.None;

    private GameObject m_plhead;
    private UInt64 lpRoleID;

    #endregion

    #region 功能
    /// <summary>
    /// Opens the rank camera, then reuses an existing panel by activating it or loads the prefab;
    /// the requested type is stored before either path.
    /// </summary>
    public static RankPanel Open(TRankType rankType = TRankType.None)
    {
        m_seleckRankType = rankType;

        Common.UIManager.Instance.OpenCamera(Common.CameraType.RANK);
        RankPanel panel = Common.UIManager.Instance.FindUISceneByType<RankPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<RankPanel>("UI/Panel/Rank/RankPanel",
                                                                          sortDepth: false) as RankPanel;
        }
        else
		{
			panel.gameObject.SetActive(true);
		}

        return panel;
    }

    /// <summary>
    /// Closes the panel only if one is found; does nothing otherwise.
    /// </summary>
    public static void Close()
    {
        RankPanel panel = Common.UIManager.Instance.FindUISceneByType<RankPanel>(false);
        if (panel != null)
            panel.OnClose(null);
    }
    
    /// <summary>
    /// Replaces the cached list for the message's type; a null list is stored as an empty list so
    /// GetDatas finds a value and does not request it again.
    /// </summary>
    public static void SetRankInfo(GS2U_SendRank msg)
    {
        if (s_rank.ContainsKey((int)msg.m_type))
        {
            s_rank.Remove((int)msg.m_type);
        }

        if (msg.m_datas == null)
        {
            s_rank.Add((int)msg.m_type, new List<RankInfo>());
        }
        else
        {
            // Sorts ascending by m_rankSort, for example 3, 1, 2 becomes 1, 2, 3; a null entry
            // compares equal to anything.
            msg.m_datas.Sort((a, b) =>
            {
                if (a == null || b == null) return 0;
                if (a.m_rankSort > b.m_rankSort) return 1;
                else if (a.m_rankSort == b.m_rankSort) return 0;
                else return -1;
            });

            s_rank.Add((int)msg.m_type, msg.m_datas);
        }
        // Asks ahead for the appearance of the first entry after sorting, which is likely to be
        // the first row selected.
        if (msg.m_datas != null && msg.m_datas.Count > 0)
        {
            GetPros(msg.m_datas[0].m_roleID, msg.m_type, true);
        }

        // OnRecvRankInfo hears this signal and rebuilds the list if this type is the one on
        // screen.
        Game.Sig.Rank.emit_OnRecvRankInfo(msg.m_type);
    }

    /// <summary>
    /// Replaces any cached appearance for the role and stamps it with the current time; the emitted
    /// signal lets OnRecvRankProp reload the preview if that role is selected.
    /// </summary>
    public static void SetRankProp(GS2U_SendPropList msg)
    {
        if (s_props == null) return;
        if (s_props.ContainsKey(msg.m_roleID))
        {
            s_props.Remove(msg.m_roleID);
        }

        RankPlayerProps prop = new RankPlayerProps();
        prop.code = msg.m_playerCode;
        prop.props = msg.m_equipIDList;
        prop.levels = msg.m_equipLevelList;
        prop.career = msg.m_career;
        prop.race = msg.m_race;
        prop.sex = msg.m_sex;
        prop.head = msg.m_head;
        prop.wingLevel = msg.m_wingLevel;
        prop.fashionIDs = msg.m_fashionIDs;
        prop.time = Time.time;
        
        s_props.Add(msg.m_roleID, prop);

        Game.Sig.Rank.emit_OnRecvRankProp(msg.m_roleID);
    }

    /// <summary>
    /// Drops the cached list (or every cache when type is 0) and, if the panel exists, rebuilds it
    /// through ResetUI only when that type is on screen; the rebuild then requests fresh data.
    /// </summary>
    public static void Refresh(int type)
    {
        ClearData(type);
        RankPanel panel = Common.UIManager.Instance.FindUISceneByType<RankPanel>(false);
        if (panel != null)
            panel.ResetUI(type);
    }

    /// <summary>
    /// Returns the cached list, or null after sending a U2GS_RequestRank for the type; callers show
    /// nothing on null and wait for the OnRecvRankInfo signal.
    /// </summary>
    public static List<RankInfo> GetDatas(int rank)
    {
        List<RankInfo> infos = null;
        if (!s_rank.TryGetValue(rank, out infos))
        {
            U2GS_RequestRank msg = new U2GS_RequestRank();
            msg.m_type = (byte)rank;
            Network.Networker.Instance.SendMessage(msg);
        }
        return infos;
    }

    /// <summary>
    /// Returns whatever is cached, stale or not, and sends a refresh request when the entry is
    /// missing, has time 0, is over 300 s old, or has code 0 and is over 60 s old. For example, an
    /// entry cached at t=100 with code 0 and read at t=170 gives 70 &gt; 60, so a request goes out
    /// and the old entry is still returned.
    /// </summary>
    static RankPlayerProps GetPros(UInt64 playerID, int type, bool reqeust = true)
    {
        RankPlayerProps props = null;
        if (!s_props.TryGetValue(playerID, out props) || props.time == 0f ||
            (Time.time - props.time) > 300.0f ||
            (props.code == 0 && Time.time - props.time > 60.0f))
        {
            if (reqeust)
            {
                U2GS_RequestPropList request = new U2GS_RequestPropList();
                request.m_roleID = playerID;
                request.m_type = (byte)type;
                Networker.Instance.SendMessage(request);
            }
        }
        return props;
    }

    /// <summary>
    /// Type 0 clears both caches; any other type removes only that rank list and keeps all player
    /// appearances.
    /// </summary>
    public static void ClearData(int type = 0)
    {
        if (type == 0)
        {
            if (s_props != null)
            {
                s_props.Clear();
            }
            if (s_rank != null)
            {
                s_rank.Clear();
            }
        }
        else
        {
            s_rank.Remove(type);
        }
    }

    #endregion

    #region 加载处理

    /// <summary>
    /// Subscribes to the rank signals, which OnPreDestroy removes again, and registers the two
    /// panel types that hide the model while they are open.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        Game.Sig.Rank.slot_OnRecvRankInfo += OnRecvRankInfo;
        Game.Sig.Rank.slot_OnRecvRankProp += OnRecvRankProp;
        m_trdPanel.Add(new ThirdPanel(false, typeof(RPAttribute).ToString()));
        m_trdPanel.Add(new ThirdPanel(false, typeof(MailPanel).ToString()));
    }


    /// <summary>
    /// InitEvent must run first because InitTypeList ends in OnSelectType, which needs m_rankGrid
    /// and m_giftBtn.
    /// </summary>
    protected override void OnStart()
    {
        InitEvent();
        InitTypeList();
        base.OnStart();
    }

    /// <summary>
    /// Closes the rank camera that Open turned on and removes the signal handlers so a destroyed
    /// panel gets no more callbacks.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Common.UIManager.Instance.CloseCamera(Common.CameraType.RANK);
        Game.Sig.Rank.slot_OnRecvRankInfo -= OnRecvRankInfo;
        Game.Sig.Rank.slot_OnRecvRankProp -= OnRecvRankProp;
    }

    /// <summary>
    /// Rank type currently shown, -1 for none; ResetUI sets it to -1 to force OnSelectType down its
    /// full-reset path.
    /// </summary>
    int m_curType = -1;

    /// <summary>
    /// Keyed by rank type; holds the local player's (or their guild's) m_rankSort from the last
    /// load, or -1 when they are not in the list.
    /// </summary>
    Dictionary<int, int> m_lpRank = new Dictionary<int, int>();
    //玩家在服务器的排名
    protected override void InitEvent()
    {
        // The background texture loads asynchronously; the callback checks that the panel still
        // exists, tracks the texture in m_dynaUsedTextures if so and unloads it otherwise, then
        // drops its reference to the panel.
        Transform show = rootTransform.FindChild("PanelOffset/Preview/Frame1");
        if (show)//渲染模型
        {
            var panel = this;
            TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_77",(o) => 
            {
                var t = o as Texture2D;
                if (panel)
                {
                    var fg = show.parent.FindChild("Texture");
                    var tex = fg == null ? null : fg.GetComponent<UITexture>();
                    if (tex)
                    {
                        tex.mainTexture = t;
                    }
                    panel.m_dynaUsedTextures.Add(t);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref t);
                }
                panel = null;
            });
            // Dragging the preview frame turns whichever model is shown.
            UIEventListener.Get(show.gameObject).onDrag += OnDragModel;
        }

        Transform listGrid = rootTransform.FindChild("PanelOffset/Rank/List/Grid");
        if (listGrid)//排行榜列表
            m_rankGrid = listGrid.GetComponent<UIGrid>();//带滚动条的

        // The gift button opens FriendGiftPanel; OnSelectType shows it only for rank type 14.
        m_giftBtn = rootTransform.FindChild("PanelOffset/Preview/GiftButton").gameObject;
        UIEventListener.Get(m_giftBtn).onClick += delegate(GameObject go)
            {
                FriendGiftPanel.Open(0);
            };

        // Uses the existing Cache node or creates an empty child of PanelOffset, and keeps it
        // hidden.
        m_cache = rootTransform.FindChild("PanelOffset/Cache");
        if (m_cache == null)//创建一个缓存变量，后面创建一个游戏物体赋值给它
        {
            GameObject go = NGUITools.AddChild(rootTransform.FindChild("PanelOffset").gameObject);
            m_cache = go.transform;
        }
        m_cache.gameObject.SetActive(false);

    }

    /// <summary>
    /// Builds one toggle per Cfgrank entry with show_client non-zero, leaving out id 11 unless
    /// server panel 102 is active, in ascending show_id order. With no requested type the first
    /// item is preselected; otherwise the item whose show_id equals that of the requested type's
    /// config. Finally the preselected item is selected as if clicked.
    /// </summary>
    void InitTypeList()
    {
        var ttemp = ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/Rank/RankTypeItem");
        Transform typeGrid = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles");
        GameObject clickGo = null;

        if (typeGrid != null)
        {
            Database.Cfgrank[] ranks = Database.Cfgrank.GetAll();
            List<Database.Cfgrank> realranks = new List<Database.Cfgrank>();
            for (int i = 0; i < ranks.Length; ++i)
            {
                var t = ranks[i];

                if (t.show_client == 0) continue;

                if (ranks[i].id == 11 && !MainMenuPanel.GetServerPanelActive(102)) continue;

                realranks.Add(t);
            }

            // Ascending by show_id, for example show_id 4, 2, 9 gives the order 2, 4, 9.
            realranks.Sort((a, b) => {
                if (a.show_id > b.show_id) return 1;
                else if (a.show_id == b.show_id) return 0;
                else return -1;
            });

            for (int i = 0; i < realranks.Count; ++i)
            {
                var rank = realranks[i];

                GameObject go = NGUITools.AddChild(typeGrid.gameObject, ttemp);

                SetupTypeItem(go.transform, rank);

                if (m_seleckRankType == TRankType.None)
                {
                    if (i == 0)
                    {
                        Transform trans = go.transform;
                        UIToggle ut = trans.GetComponent<UIToggle>();
                        if (ut != null)
                        {
                            ut.value = true;
                        }
                        clickGo = trans.gameObject;
                    }
                }
                else
                {
                    // Matches by show_id rather than id, so if several items share that show_id
                    // the last one created becomes clickGo.
                    Cfgrank r = Cfgrank.Get((int)m_seleckRankType);
                    if (r != null && r.show_id == rank.show_id)
                    {
                        Transform trans = go.transform;
                        UIToggle ut = trans.GetComponent<UIToggle>();
                        if (ut != null)
                        {
                            ut.value = true;
                        }
                        clickGo = trans.gameObject;
                    }
                }
            }

            UIGrid grid = typeGrid.GetComponent<UIGrid>();
            if (grid)
            {
                grid.repositionNow = true;//列表重排
            }

            UIScrollView scrollView = typeGrid.GetComponent<UIScrollView>();
            if (scrollView)
            {
                scrollView.ResetPosition();//列表重置
            }
        }

        // Third-party buttons are set up after the toggles exist, then the preselected toggle
        // drives the first list load.
        base.InitEvent();//初始化第三方按钮
        OnSelectType(clickGo);
    }

    /// <summary>
    /// Stores rank.id in the listener parameter, which OnSelectType(GameObject) reads back as the
    /// rank type; both the normal and the selected labels get the same name.
    /// </summary>
    void SetupTypeItem(Transform item, Database.Cfgrank rank)
    {
        if (item == null && rank != null) return;
        Transform trans = item;
        if (trans)
        {
            UIEventListener el = UIEventListener.Get(trans.gameObject);
            el.parameter = rank.id;
            el.onClick += delegate(GameObject go)
            {
                OnSelectType(go);
            };
        }

        trans = item.FindChild("Name");
        UILabel txt = trans != null ? trans.GetComponent<UILabel>() : null;
        if (txt)
        {
            txt.text = rank.show_name;
        }

        trans = item.FindChild("NameSelected");
        txt = trans != null ? trans.GetComponent<UILabel>() : null;
        if (txt)
        {
            txt.text = rank.show_name;
        }
    }

    /// <summary>
    /// Text for the value column: Level and every unlisted type show m_rankValue1; WarriorTrial and
    /// GuildBattle put m_rankValue1 and m_rankValue2 into localized templates; a null info gives an
    /// empty string.
    /// </summary>
    string GetRankParam(int rankid, ref RankInfo info)
    {
        string param = "";
        if (info != null)
        {
            switch ((TRankType)rankid)
            {
                case TRankType.Level:
                    {
                        param = string.Format("{0}", info.m_rankValue1);
                        break;
                    }
                case TRankType.WarriorTrial:
                    {
                        param = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.sl_time), info.m_rankValue1, info.m_rankValue2);
                        break;
                    }
                case TRankType.GuildBattle:
                    param = Locale.TextManager.GetText_S(Locale.TextDef.rank_guild_battle_disp);
                    param = string.Format(param, info.m_rankValue1, info.m_rankValue2);
                    break;
                default:
                    {
                        param = string.Format("{0}", info.m_rankValue1);
                        break;
                    }
            }
        }
        return param;
    }

    /// <summary>
    /// Fills one reused or new row; rank is the entry's m_rankSort, and type selects the title
    /// visibility, value format and description text.
    /// </summary>
    void SetupRankItem(Transform item, int rank, int type, ref RankInfo info)
    {
        if (item == null || info == null) return;
        //以下是每排的背景
        Transform trans = item.FindChild("Bg");
        if (trans)
        {
            // The row's entry is stored as the click parameter on every fill, but the handler is
            // added only once, because rows are reused across types and reloads.
            UIEventListener el = UIEventListener.Get(trans.gameObject);
            el.parameter = info;
            if (el.onClick == null)
                el.onClick += OnSelectItem;
        }
        //以下是职业头像
        PlayerCareer.SetHeadIcon(info.m_race,info.m_sex, (int)info.m_career, info.m_head, item.Find("head/icon").GetComponent<UISprite>());

        OnPicDownloadHandler(info.m_roleID, item);

        //排名小图标

        trans = item.FindChild("Rank");
        if (trans)
        {
            var sp2 = item.FindChild("Bg").GetComponent<UISprite>();
            // Alternating backgrounds by rank parity: even ranks get Base_Bg4_1 and odd ranks
            // Base_Bg4_3.
            if (rank % 2 == 0)
            {
                sp2.spriteName = "Base_Bg4_1";
            }else
            {
                sp2.spriteName = "Base_Bg4_3";
            }

            UILabel txt = trans.FindChild("Lab").GetComponent<UILabel>();
            UISprite sp = trans.FindChild("Spr").GetComponent<UISprite>();

            // Ranks 1 to 3 also show a medal sprite (Charm_0 to Charm_2); the number label is
            // filled for every rank.
            sp.gameObject.SetActive(rank <= 3);

            if (rank <= 3)
                switch (rank)
                {
                    case 1:
                        sp.spriteName = "Charm_0";
                        break;
                    case 2:
                        sp.spriteName = "Charm_1";
                        break;
                    case 3:
                        sp.spriteName = "Charm_2";
                        break;
                }

            txt.text = rank.ToString();
        }

        //以下是名字

        trans = item.FindChild("Name");
        UILabel txt2 = trans == null ? null : trans.GetComponent<UILabel>();
        if (txt2)
        {
            txt2.text = info.m_name;
        }
        //以下是称号
        trans = item.FindChild("Title");
        if (trans != null)
        {
            // The Guild list has no title column, so the Title node is hidden there.
            trans.gameObject.SetActive(type != (int)TRankType.Guild);

            if (type != (int)TRankType.Guild)
            {
                // Every child of Title is hidden first, so decorations left over from the row's
                // earlier use disappear; SetupEffect switches back on the ones this entry uses.
                for (int i = 0; i < trans.childCount; ++i)
                {
                    trans.GetChild(i).gameObject.SetActive(false);
                }

                if (info.m_title != null)
                {
                    txt2 = trans.FindChild("Val").GetComponent<UILabel>();

                    Cfgtitlesystem ts1 = Cfgtitlesystem.Get((int)info.m_title.m_title1);
                    Cfgtitlesystem ts2 = Cfgtitlesystem.Get((int)info.m_title.m_title2);
                    Cfgtitlesystem ts3 = Cfgtitlesystem.Get((int)info.m_title.m_title3);
                    Cfgtitlesystem colortitle = Cfgtitlesystem.Get((int)info.m_title.m_color);
                    Cfgtitlesystem bgtitle = Cfgtitlesystem.Get((int)info.m_title.m_background);

                    // Joins the three title parts in slot order, skipping missing ones; the "no
                    // title" text is shown only when there are no parts, no colour and no
                    // background.
                    String titleTxt = ts1 == null ? "" : ts1.title;
                    titleTxt = ts2 == null ? titleTxt : titleTxt + ts2.title;
                    titleTxt = ts3 == null ? titleTxt : titleTxt + ts3.title;
                    if (colortitle == null && bgtitle == null && titleTxt.Length == 0)
                    {
                        titleTxt = Locale.TextManager.GetText_S(Locale.TextDef.title_has_nothing);
                    }
                    // Resets the Title position because a Left edge decoration moves this node to
                    // the right.
                    trans.localPosition = new Vector3(10.0f, -22.0f, 0.0f);
                    txt2.gameObject.SetActive(true);
                    txt2.text = titleTxt;

                    // The colour effect rewrites the Val label; the background effect then uses
                    // that label's width and height for its placement.
                    SetupEffect(colortitle, trans.gameObject, titleTxt, 10, 0, 0, Color.white);
                    SetupEffect(bgtitle, trans.gameObject, titleTxt, 10, txt2.width, txt2.height, Color.white);
                }
            }
        }
        //以下是能力值
        trans = item.FindChild("Value");
        txt2 = trans == null ? null : trans.GetComponent<UILabel>();
        txt2.text = GetRankParam(type, ref info);
        //升降
        trans = item.FindChild("Tendency");
        if( trans )
        {
            // Hidden when the rank did not change; otherwise shows the size of the change, for
            // example -3 shows "3" with the down arrow.
            trans.gameObject.SetActive(info.m_rankSortC!=0);
            var temp = trans.FindChild("Val");
            txt2 = temp == null ? null : temp.GetComponent<UILabel>();
            if( txt2 )
            {
                txt2.text = Math.Abs(info.m_rankSortC).ToString();
            }

            var upgb = trans.FindChild("TendencyUp");
            if (info.m_rankSortC > 0 &&  upgb)
            {
                upgb.gameObject.SetActive(true) ;
            }
            else
            {
                upgb.gameObject.SetActive(false);
            }

            var downgb = trans.FindChild("TendencyDown");
            if (info.m_rankSortC < 0 && downgb)
            {
                downgb.gameObject.SetActive(true);
            }
            else
            {
                downgb.gameObject.SetActive(false);
            }
        }

        // Shows the description text from the Cfgrank entry of the current type.
        var dec = item.FindChild("Bg/Power");
        dec.GetComponent<UILabel>().text = Cfgrank.Get(type).dec;
    }

    /// <summary>
    /// Acts only when the given type is on screen; setting m_curType to -1 makes OnSelectType treat
    /// it as a change, so it stops the fill, hides the rows, unloads the model and requests fresh
    /// data.
    /// </summary>
    void ResetUI(int type)
    {
        if (type == m_curType)
        {
            int typeTemp = m_curType;
            m_curType = -1;
            OnSelectType(typeTemp);
        }
    }

    /// <summary>
    /// Applies one title decoration chosen by effect.type2, reusing or creating a child of go named
    /// Val, edge or effect. Text colour goes through label markup, edge art through an atlas sprite
    /// placed by effect.position, and light effects through an instantiated asset.
    /// </summary>
    void SetupEffect(Cfgtitlesystem effect, GameObject go, string titleText, int depth, int w, int h, Color clr)
    {
        if (effect == null || go == null) return;
        var st = (TitleSystemPanel.TSubType)effect.type2;
        switch (st)
        {
            case TitleSystemPanel.TSubType.Color:
                {
                    Transform t = go.transform.FindChild("Val");
                    if (t == null)
                    {
                        var temp = NGUITools.AddChild(go);
                        temp.name = "Val";
                        t = temp.transform;
                    }
                    t.gameObject.SetActive(true);

                    UILabel lb = NGUITools.AddMissingComponent<UILabel>(t.gameObject);
                    UIResourPath.SetNormalFont(lb, FontStyle.Normal);
                    lb.depth = depth + 20;
                    lb.overflowMethod = UILabel.Overflow.ResizeFreely;//强制显示，不会换行

                    // NGUI colour markup, so "[ff0000]" + titleText + "[-]" renders the text in that
                    // colour and then restores the previous colour.
                    lb.text = "[" + effect.param + "]" + titleText + "[-]";
                }
                break;
            case TitleSystemPanel.TSubType.Edge:
                {
                    // Keeps only the part after the first backslash, or if there is none after the
                    // first slash; for example "a/b" gives "b" and "a/b/c" gives "b/c".
                    string name = effect.param;
                    int id = name.IndexOf('\\');
                    if (id < 0)
                    {
                        id = name.IndexOf('/');
                    }
                    if (id >= 0)
                    {
                        name = name.Substring(id + 1);
                    }
                    Transform t = go.transform.FindChild("edge");
                    if (t == null)
                    {
                        var temp = NGUITools.AddChild(go);
                        temp.name = "edge";
                        t = temp.transform;
                    }
                    t.gameObject.SetActive(true);

                    UISprite sp = NGUITools.AddMissingComponent<UISprite>(t.gameObject);
                    UIResourPath.SetAllSprite(ResourceType.Tittle, sp, name);
                    sp.depth = depth + 1;
                    sp.color = clr;
                    // The sprite child is already active at this point; positioning is skipped
                    // when the atlas has no sprite by that name.
                    UISpriteData data = sp.atlas == null ? null : sp.atlas.GetSprite(name);
                    if (data == null)
                    {
                        return;
                    }
                    switch ((TitleSystemPanel.TShowType)effect.position)
                    {
                        // Sliced 30 by 30 sprite centred on the text node.
                        case TitleSystemPanel.TShowType.Slide: //左右拉伸
                            {
                                sp.type = UIBasicSprite.Type.Sliced;
                                sp.width = 30;
                                sp.height = 30;
                                t.transform.localPosition = new Vector3(0, 0, 0);
                            }
                            break;
                        case TitleSystemPanel.TShowType.Left://左
                            {
                                sp.type = UIBasicSprite.Type.Simple;
                                if (data != null)
                                {
                                    sp.width = 30;
                                    sp.height = 30;
                                }
                                // With the 30-wide sprite the icon sits at x = -15 and the parent
                                // Title node moves to x = 10 + 30 = 40, so the text starts after
                                // the icon.
                                t.transform.localPosition = new Vector3(-(int)(sp.width / 2), 0, 0);
                                //添加文字向右移
                                t.transform.parent.localPosition = new Vector3(10 + (int)sp.width, -22, 0);
                            }
                            break;
                        case TitleSystemPanel.TShowType.Center://中
                            {
                                sp.type = UIBasicSprite.Type.Simple;
                                if (data != null)
                                {
                                    sp.width = 30;
                                    sp.height = 30;
                                }
                                t.transform.localPosition = new Vector3(0, 0, 0);
                            }
                            break;
                        case TitleSystemPanel.TShowType.Right://右
                            {
                                sp.type = UIBasicSprite.Type.Simple;
                                if (data != null)
                                {
                                    sp.width = 30;
                                    sp.height = 30;
                                }
                                // Places the icon past the text's end: for a 120-wide label it
                                // sits at x = 120 + 15 = 135.
                                t.transform.localPosition = new Vector3(w + (int)(sp.width / 2), 0, 0);
                            }
                            break;
                    }
                }
                break;
            case TitleSystemPanel.TSubType.Effect://光效索引
                {
                    Transform t = go.transform.FindChild("effect");
                    if (t == null)
                    {
                        var temp = NGUITools.AddChild(go);
                        temp.name = "effect";
                        t = temp.transform;
                    }
                    t.gameObject.SetActive(true);

                    // DestroyImmediate removes the child at once, so childCount falls and the loop
                    // ends; a normal Destroy would leave the count unchanged this frame.
                    while (t.childCount > 0)
                    {
                        GameObject.DestroyImmediate(t.GetChild(0).gameObject);
                    }
                    UnityEngine.Object asset = ResManager.Instance.LoadAsset(effect.param);
                    if (asset != null)
                    {
                        NGUITools.AddChild(t.gameObject, asset as GameObject);
                    }
                }
                break;
        }
    }

    #endregion

    #region  处理逻辑

    /// <summary>
    /// A new type stops the fill coroutine, hides the existing rows (kept for reuse) and unloads
    /// the model. An uncached type sends a request and returns. When the data arrives,
    /// OnRecvRankInfo calls this again with the same type, which skips the reset and goes straight
    /// to LoadRank.
    /// </summary>
    void OnSelectType(int rid)
    {
        Transform grid = m_rankGrid == null ? null : m_rankGrid.transform;
        if (grid == null)
        {
            return;
        }

        if (m_curType != rid)
        {
            if (LoadThead != null)
            {
                StopCoroutine(LoadThead);
                LoadThead = null;
            }
            for (int i = 0; i < grid.childCount; ++i)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            UnloadModel();
        }
        m_curType = rid;
        List<RankInfo> datas = GetDatas(rid);
        // The gift button is shown only for rank type 14.
        m_giftBtn.SetActive(rid == 14);

        if (datas != null)
        {
            // For a same-type reload the old fill is stopped before LoadRank starts a new one over
            // the same rows.
            if (LoadThead != null)
            {
                StopCoroutine(LoadThead);
            }
            LoadRank(datas, rid, grid);
            grid.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Rebuilds the list rows through the coroutine, selects the first row, and fills the MyRank
    /// block with the local player's data and their rank in this list.
    /// </summary>
    void LoadRank(List<RankInfo> datas, int rankid, Transform grid)
    {
        Cfgrank.Get(rankid);

        // Default of -1 means the local player is not in this list, unless a matching entry is
        // found below.
        m_lpRank[m_curType] = -1;

        if (m_selectRank != null)
        {
            m_selectRank.FindChild("Sel").GetComponent<UISprite>().enabled = false;
        }
        m_selectRank = null;

        var ttemp = ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/Rank/RankItem");

        #region load rank
        if (datas != null)
        {
            UInt64 selfGuildID = Singleton<Guild.GuildManager>.Instance.guildID;
            PelnoTra.LocalPlayer lp = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
            UInt64 lpId = lp == null ? 0 : lp.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
            for (int i = 0; i < datas.Count; ++i)
            {
                RankInfo info = datas[i];

                // For the guild list, the row whose m_rankValue3 is the player's own guild is matched.
                if (m_curType == (int)TRankType.Guild && selfGuildID != 0 && info.m_rankValue3 == (Int64)selfGuildID)
                {
                    // If several entries match, the last one in the list sets the value.
                    m_lpRank[m_curType] = (int)info.m_rankSort;
                }else if (info.m_roleID == lpId)
                {
                    m_lpRank[m_curType] = (int)info.m_rankSort;
                }
            }
            // Starting the coroutine runs its first step at once, so row 0 is active and has its
            // entry set before the selection below.
            LoadIdex = 0;
            LoadThead = StartCoroutine(UpdateAllIEnumerator(datas, grid, ttemp, selfGuildID, lpId));

            // Selecting the first row loads the preview for the top entry.
            Transform temp = datas.Count > 0 ? grid.GetChild(0) : null;
            if (temp)
            {
                OnSelectItem(temp.FindChild("Bg").gameObject);
            }
        }
        #endregion

        #region wulli

        Cfgrank rank = Cfgrank.Get(rankid);
        Transform trans = rootTransform.FindChild("PanelOffset/Rank/MyRank");
        if (trans != null && rank != null)
        {
            Transform itemText = trans.FindChild("Rank/Lab");
            Transform itemImg = trans.FindChild("Rank/Spr");
            Transform itemName = trans.FindChild("Name");
            Transform itemHead = trans.FindChild("head");
            Transform titleText = trans.FindChild("Title");

            // Medal only for ranks 1 to 3; a value of 0 or below shows the "not ranked" text
            // instead of a number.
            if (m_lpRank[m_curType] > 3 || m_lpRank[m_curType] <= 0)
            {
                itemImg.gameObject.SetActive(false);
            }
            else
            {
                UISprite txt = itemImg.GetComponent<UISprite>();
                switch (m_lpRank[m_curType])
                {
                    case 1:
                        txt.spriteName = "Charm_0";
                        break;
                    case 2:
                        txt.spriteName = "Charm_1";
                        break;
                    case 3:
                        txt.spriteName = "Charm_2";
                        break;
                }
                itemImg.gameObject.SetActive(true);
            }


            if (m_lpRank[m_curType] > 0)
            {
                UILabel texttemp = itemText.GetComponent<UILabel>();
                texttemp.text = m_lpRank[m_curType].ToString();
            }
            else
            {
                UILabel texttemp = itemText.GetComponent<UILabel>();
                texttemp.text = Locale.TextManager.GetText_S(Locale.TextDef.rank_noTop);
            }


            // The MyRank row uses the local player's own stored properties, not the list entry;
            // title parts whose text is "0" are skipped.
            RolePropertyComponent props = LPersistentData.props;

            int Rrac = props.GetBaseProp<Int32>(RolebaseAttribute.Race);
            int sex = props.GetBaseProp<Int32>(RolebaseAttribute.Sex);
            int career = props.GetBaseProp<Int32>(RolebaseAttribute.Career);
            int head = props.GetBaseProp<Int32>(RolebaseAttribute.BaseHeadID);

            UInt64 roleid = props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);

            String name = props.GetBaseProp<String>(RolebaseAttribute.Name);

            PlayerCareer.SetHeadIcon(Rrac, sex, career, head, itemHead.FindChild("icon").GetComponent<UISprite>());
            itemName.GetComponent<UILabel>().text = name;

            String titletxt = "";

            Cfgtitlesystem ts1 = Database.Cfgtitlesystem.Get(props.GetBaseProp<Int32>(RolebaseAttribute.TitleSlot1));
            Cfgtitlesystem ts2 = Database.Cfgtitlesystem.Get(props.GetBaseProp<Int32>(RolebaseAttribute.TitleSlot2));
            Cfgtitlesystem ts3 = Database.Cfgtitlesystem.Get(props.GetBaseProp<Int32>(RolebaseAttribute.TitleSlot3));
            String ts1text = ts1 == null ? "" : ts1.title;
            String ts2text = ts2 == null ? "" : ts2.title;
            String ts3text = ts3 == null ? "" : ts3.title;
            titletxt += (ts1text == "0" ? "" : ts1text);
            titletxt += (ts2text == "0" ? "" : ts2text);
            titletxt += (ts3text == "0" ? "" : ts3text);
            titleText.FindChild("Val").GetComponent<UILabel>().text = string.IsNullOrEmpty(titletxt) ? Locale.TextManager.GetText_S(Locale.TextDef.title_has_nothing) : titletxt;

            // Keeps the head object and role ID so the head picture can be set for the local
            // player.
            m_plhead = itemHead.gameObject;
            lpRoleID = roleid;
            OnMyPicDownloadHandler(lpRoleID, props, m_plhead);

        }

        #endregion
    }

    /// <summary>
    /// Sets up one row per step, reusing the child at that index or creating one from the prefab at
    /// y = -cellHeight × index. Each row waits two end-of-frame yields, plus one more on odd
    /// indices, so rows 0 and 1 together take five yields.
    /// </summary>
    IEnumerator UpdateAllIEnumerator(List<RankInfo> datas, Transform grid, GameObject prefab, UInt64 selfGuildID, UInt64 lpId)
    {
        while (LoadIdex < datas.Count)
        {
            RankInfo info = datas[LoadIdex];
            Transform item = null;
            if (LoadIdex < grid.childCount)
            {
                item = grid.GetChild(LoadIdex);
            }
            else
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
                item = go.transform;
                item.name = LoadIdex.ToString("000") + "_" + info.m_name;
                item.localPosition = new Vector3(0, -m_rankGrid.cellHeight * LoadIdex, 0);
                item.localRotation = Quaternion.identity;
                item.localScale = Vector3.one;
                go.layer = grid.gameObject.layer;
            }
            item.gameObject.SetActive(true);

            // m_curType is read on each step; a type change stops this coroutine before m_curType
            // changes.
            SetupRankItem(item, info.m_rankSort, m_curType, ref info);
            if (LoadIdex % 2 == 1)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            LoadIdex++;
        }
    }

    /// <summary>
    /// Stores the entry and replaces the preview: the Pet list loads a pet model, and every other
    /// type, listed or default, loads a player model.
    /// </summary>
    void OnSelectRank(ref RankInfo info)
    {
        m_curRank = info;
        if (m_curRank == null) return;

        UnloadModel();

        Transform trans = rootTransform.FindChild("PanelOffset/Preview/Model");
        if (trans)
        {
            switch ((TRankType)m_curType)
            {
                case TRankType.Level:
                case TRankType.Money:
                case TRankType.Title:
                case TRankType.Force:
                case TRankType.Achievement:
                case TRankType.Praise:
                case TRankType.Guild:
                    LoadPlayerModel(trans);
                    break;
                case TRankType.Pet:
                    LoadPetModel(trans);
                    break;
                default:
                    LoadPlayerModel(trans);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the pet whose config id is the entry's m_rankValue2; the callback runs later and
    /// releases any m_model set in between before taking the new one.
    /// </summary>
    private void LoadPetModel(Transform parent)
    {
        UnloadModel();

        Database.Cfgpet pet = m_curRank == null ? null : Database.Cfgpet.Get((int)m_curRank.m_rankValue2);
        if (pet == null) return;

        string path = RoleLoader.EntityInfo.GetMountResourcePath(pet.PetModelID);
        ResManager.Instance.LoadAssetsFromPool(path, GameObjectPool.rolePool, (trans, repath, arr) =>
        {
            if (trans != null)
            {
                if (m_model != null)
                {
                    m_model.parent = null;
                    GameAssetsLoader.Unload(ref m_model);
                }
                m_model = trans;

                var xf = m_model.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < xf.Length; i++)
                {
                    if (xf[i] != null)
                    {
                        xf[i].MyCamera = UIManager.Instance.Camera3D;
                    }
                }

                m_model.parent = parent;
                // Scale is 360 times the pet's UIModelScale, for example 0.5 gives 180 on each
                // axis.
                var scaleX = 360.0f * pet.UIModelScale;

                // World position is worked out from the anchor and the model's CharacterController
                // height.
                var height = m_model.GetComponent<CharacterController>().height;
                m_model.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(parent.position, height);

                m_model.localScale = new Vector3(scaleX, scaleX, scaleX);

                m_model.localRotation = Quaternion.Euler(0.0f, -180f, 0.0f); 

                NGUITools.SetLayer(m_model.gameObject, LayerUtils.UIRole);

                MountAndPet.MAndPInfoBasePanel.ResetMaterials(m_model);

                var anim = m_model.GetComponent<Animation>();

                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;

                    anim.Play("idle");
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;

                }
            }
        });
    }

    private void LoadPlayerModel(Transform parent)
    {
        // Also requests stale or missing data; when nothing is cached no model is built now, and
        // SetRankProp's signal brings OnRecvRankProp back here.
        RankPlayerProps props = GetPros(m_curRank.m_roleID, m_curType, true);
        if (props != null)
        {
            int wep = 0;
            int cloth = 0;
            if (props.props != null)
            {
                // If several items share a type, the last cloth and last weapon in the list are
                // the ones used.
                for (int i = 0; i < props.props.Count; ++i)
                {
                    Database.Cfgequipment eq = Database.Cfgequipment.GetFromDict((int)props.props[i].m_equipID);
                    if (eq != null)
                    {
                        if (eq.Type == (int)EQUIPTYPE.EQUIPTYPE_CLOTH)
                        {
                            cloth = eq.ID;
                        }
                        else if (eq.Type == (int)EQUIPTYPE.EQUIPTYPE_WEAPON)
                        {
                            wep = eq.ID;
                        }
                    }
                }
            }

            {
                // The previous skin is destroyed before a new one is built from the cached race,
                // sex, career, head, equipment and wing level.
                if (m_roleSkin != null)
                {
                    m_roleSkin.Destroy();
                }

                m_roleSkin = null;
                m_roleSkin = new PlayerSkinUI(props.race, props.sex, (int)props.career, props.head, wep, cloth, props.wingLevel, 15, "");
                m_roleSkin.SetFashion(props.fashionIDs);
            }

            if (m_roleSkin.skin.root != null)
            {
                // Attached only once the skin has a root, at m_modelScale (560) with a fixed
                // rotation.
                m_roleSkin.SetModelParent(parent.gameObject, null, new Vector3(10f, -180f, 0.0f), ((int)m_modelScale));
            }
        }
    }

    /// <summary>
    /// Releases the pooled pet model and destroys the player skin; both fields end null even when
    /// nothing was loaded.
    /// </summary>
    void UnloadModel()
    {
        if (m_model != null)
        {
            m_model.parent = null;
            GameAssetsLoader.Unload(ref m_model);
        }
        m_model = null;

        if (m_roleSkin != null)
        {
            m_roleSkin.Destroy();
        }
        m_roleSkin = null;
    }

    /// <summary>
    /// Sets the layer on trans and on each of its descendants, depth first.
    /// </summary>
    void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; ++i)
            {
                ModifyModelLayer(trans.GetChild(i), layer);
            }
        }
    }

    private int m_modelScale = 560;

    /// <summary>
    /// Updates the player skin every frame. While polling is armed, a registered panel that has
    /// just opened hides the model and one that has just closed shows it again.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_roleSkin != null)
        {
            m_roleSkin.Update();
        }

        if (!m_isCheckPanel)
        {
            return;
        }
        for (int i=0;i<this.m_trdPanel.Count;i++ )
        {
            UIScene scene = UIManager.Instance.FindUISceneByTypeName(this.m_trdPanel[i].name);
            if (scene != null && !this.m_trdPanel[i].isOpen)
            {
                this.m_trdPanel[i].isOpen = true;
                this.SetModelVisible(false);
            }
            else if (scene == null && this.m_trdPanel[i].isOpen)
            {
                this.m_trdPanel[i].isOpen = false;
                this.SetModelVisible(true);
            }
        }
    }

    /// <summary>
    /// Hides or shows the pet model and the skin root, restarting the looping idle animation when
    /// shown; the last line stops polling once the model is visible again.
    /// </summary>
    private void SetModelVisible(bool visible)
    {
        if (this.m_model)
        {
            this.m_model.gameObject.SetActive(visible);
            if (visible)
            {
                Animation anim = this.m_model.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                }
            }
        }
        if (this.m_roleSkin != null)
        {
            this.m_roleSkin.skin.root.gameObject.SetActive(visible);
            if (visible)
            {
                Animation anim = this.m_roleSkin.skin.root.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                }
            }
        }
        this.m_isCheckPanel = !visible;
    }

    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    void OnAbout(GameObject go)
    {
    }

    /// <summary>
    /// CheckInfo on non-guild lists arms the panel polling so the model hides behind the detail
    /// view; ApplyInGuild sends a join request using the selected entry's m_rankValue3 as the guild
    /// id.
    /// </summary>
    bool OnOption(MutualPanel.TOption opt, UInt64 id, UInt64 code, string name, int ex)
    {
        bool result = false;
        switch (opt)
        {
            case MutualPanel.TOption.CheckInfo:
                //需要查看信息
                if (m_curType == (int)TRankType.Guild && m_curRank != null && m_curRank.m_roleID != 0)
                {
                    //帮会信息
                    result = true;
                }
                else
                {
                    result = false;
                    m_isCheckPanel = true;
                }              
                break;
            case MutualPanel.TOption.Chat:
                result = false;
                break;
            case MutualPanel.TOption.SendMail:
            case MutualPanel.TOption.SendFlower:
                result = false;
                break;
            case MutualPanel.TOption.ApplyInGuild:
                {
                    U2GS_RequestJoinGuild msg = new U2GS_RequestJoinGuild();
                    msg.m_guildID = (UInt64)m_curRank.m_rankValue3;
                    Networker.Instance.SendMessage(msg);
                    result = true;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// A click on the row that is already highlighted opens MutualPanel for its entry. A click on
    /// any other row moves the highlight and loads that entry's preview.
    /// </summary>
    void OnSelectItem(GameObject go)
    {
        if (m_selectRank == go.transform)
        {
            if (m_curRank != null)
            {
                uint bit = 0;
                // On the Guild list the option bits depend on the local player's guild: none, the
                // selected one, or another one, which opens no panel.
                if (m_curType == (int)TRankType.Guild)
                {
                    ulong id = Singleton<Guild.GuildManager>.Instance.guildID;
                    if (id == 0)
                    {
                        bit = 1024u;
                    }
                    else if (m_curRank != null && (ulong)id == (ulong)m_curRank.m_rankValue3)
                    {
                        bit = 4u;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    bit = 543u;
                }

                RankPlayerProps prop = GetPros(m_curRank.m_roleID, m_curType, true);
                // The player code is 0 when the entry's appearance is not cached yet.
                MutualPanel panel = MutualPanel.Open(m_curRank.m_name, m_curRank.m_roleID, prop == null ? 0 : prop.code, bit, go, null);
                panel.onOption += OnOption;
            }
        }
        else
        {
            if (m_selectRank != null)
            {
                m_selectRank.FindChild("Sel").GetComponent<UISprite>().enabled = false;
            }
            m_selectRank = go.transform;
            if (m_selectRank != null)
            {
                m_selectRank.FindChild("Sel").GetComponent<UISprite>().enabled = true;
            }

            // The parameter is the RankInfo that SetupRankItem stored on this Bg object.
            RankInfo info = (RankInfo)go.transform.GetComponent<UIEventListener>().parameter;
            OnSelectRank(ref info);
        }
    }

    /// <summary>
    /// Marks the clicked toggle's SubClick and clears it on its siblings, then loads the type
    /// stored in the toggle's listener parameter if it differs from the one shown.
    /// </summary>
    void OnSelectType(GameObject go)
    {
        base.OnClick_MainToggle(go);
        for (int i = 0; i < go.transform.parent.childCount; ++i)
        {
            go.transform.parent.GetChild(i).FindChild("SubClick").gameObject.SetActive(false);
        }
        go.transform.FindChild("SubClick").gameObject.SetActive(true);
        int type = (int)go.transform.GetComponent<UIEventListener>().parameter;
        if (m_curType != type)
        {
            OnSelectType(type);
        }
    }

    /// <summary>
    /// Turns the model around its vertical axis by the horizontal drag distance, in the opposite
    /// direction to the drag.
    /// </summary>
    void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_model)
        {
            m_model.Rotate(0f, -delta.x, 0f);
        }
        if (m_roleSkin != null && m_roleSkin.skin.root != null)
        {
            m_roleSkin.skin.root.Rotate(0f, -delta.x, 0f);
        }
    }

    #endregion

    #region 配合逻辑变化
    /// <summary>
    /// Rebuilds only when the received type is the one on screen; other types stay cached for
    /// later.
    /// </summary>
    void OnRecvRankInfo(byte type)
    {
        if (m_curType == type)
        {
            OnSelectType(type);
        }
    }

    /// <summary>
    /// Reloads the preview when the received appearance belongs to the selected entry.
    /// </summary>
    void OnRecvRankProp(ulong playerID)
    {
        if (m_curRank != null && m_curRank.m_roleID == playerID)
        {
            OnSelectRank(ref m_curRank);
        }
    }

    #endregion


    #region 配合代码
    /// <summary>
    /// Shows the role's downloaded head texture when it exists and hides the career icon; otherwise
    /// shows the icon and hides the texture.
    /// </summary>
    void OnPicDownloadHandler(UInt64 id, Transform item)
    {
        var roleTex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id, true, true);

        Texture2D roleHeadTex01 = (Texture2D)roleTex;

        var headTexture = item.Find("head/Texture").GetComponent<UITexture>();
		var go = item.FindChild("head/icon").gameObject;

        if (roleHeadTex01 != null && headTexture != null)
        {
            go.SetActive(false);
            headTexture.gameObject.SetActive(true);            
            headTexture.mainTexture = (Texture)roleHeadTex01;
        }
        else
        {
			go.SetActive(true);
            headTexture.gameObject.SetActive(false);
        }     
    }

    /// <summary>
    /// Acts only when the given props belong to the role id, then picks the head texture or the
    /// career icon in the same way as the list rows.
    /// </summary>
    static void OnMyPicDownloadHandler(UInt64 id, RolePropertyComponent getProps, GameObject m_headoffset)
    {
        RolePropertyComponent props = getProps;
        if (props != null && props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == id)
        {
            var roleTex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id, true, true);
            Texture2D roleHeadTex02 = (Texture2D)roleTex;

            if (roleHeadTex02 != null)
            {
                m_headoffset.transform.FindChild("icon").gameObject.SetActive(false);
                m_headoffset.transform.FindChild("Texture").gameObject.SetActive(true);

                m_headoffset.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = (Texture)roleHeadTex02;
            }
            else
            {
                m_headoffset.transform.FindChild("icon").gameObject.SetActive(true);
                m_headoffset.transform.FindChild("Texture").gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
