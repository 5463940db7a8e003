/*
 * Drives the arena screen. On load it builds three challenger card slots, wires the buttons and
 * subscribes to ArenaPanelManager callbacks. It then fills in the local player's rank, power and
 * remaining challenge count, plus each challenger's name, rank, power and 3D model, from the
 * manager's cached data. Later server replies arrive through those callbacks and rebuild the
 * matching parts, while Update runs a countdown that throttles refresh requests. Clicking a
 * challenger opens a cost confirmation before a challenge by role ID or by rank is sent, and
 * OnPreDestroy releases the camera, textures, models and callbacks.
 */
using System;
using System.Collections.Generic;

using Common;
using Common.CommonHelper;
using Database;
using UnityEngine;
using Locale;
using Network.Messages;

/**
 * @brief: 竞技场面板
 */
public class ArenaPanel : MaximizeBasePanel
{
    public enum RePositionTransition
    {
        DEFAULT,            //需要时重排和重置居中点
        REPOSITION,         //强制重新排序
        WAITING,            //等待所有参数到位（点击后两个冲突⊙﹏⊙）
        RECENTER,           //强制重置居中点
    }

    private const int ChallengerCount = 3;              //不包括本地玩家自身余晖推曼
    /// <summary>
    /// Seconds the refresh button stays disabled after a request; OnClick_Refresh copies it into
    /// m_refreshTimeCD and Update counts that copy down.
    /// </summary>
    private const float RefreshTimeCD = 4f;             //刷新的CD时间

    /// <summary>
    /// One card transform per slot, indexed 0 to ChallengerCount-1; InitTargetsData renames each
    /// shown slot to its challenger's role ID so ReSetPlayerModel can find the slot by ID.
    /// </summary>
    private Transform[] m_challengers;
    private List<UITexture> m_bgTextures;               // 背景贴图
    /// <summary>
    /// Models shown in the cards, added in slot order by InitTargetsData; an entry is null when no
    /// model could be built, and ReSetPlayerModel replaces entries by slot index.
    /// </summary>
    private List<PlayerSkinUI> m_playerSkins;
    private UIArrayTexture m_randNum;           //vip排名数字
    private UIArrayTexture m_powerNum;          //vip战斗力数字
    private UILabel m_challengeNum;             //次数
    private UILabel m_desc;
    private UISprite m_refreshButtonSprite;
    private UILabel m_refreshButtonText;
    /// <summary>
    /// Starts at zero so the first refresh request goes through; it is positive while the refresh
    /// button is greyed out.
    /// </summary>
    private float m_refreshTimeCD = 0f;             // 刷新倒计时
    /// <summary>
    /// Button label captured at load so Update can append the countdown and later restore the plain
    /// text.
    /// </summary>
    private string m_refreshText = string.Empty;

    /// <summary>
    /// Scale passed to SetModelParent for every challenger model.
    /// </summary>
    private int m_modelScale = 360;

    private ArenaBattleRecordSubPanel m_battleRecord;
    /// <summary>
    /// Map settings ID looked up by CheckBrameroExist before a challenge is sent.
    /// </summary>
    public const int msr_arenaMapID = 184;
    /// <summary>
    /// Set at the end of OnLoadPanelUI; ChallengeTagCostConfirm, ReSetPlayerModel and
    /// ReSetRecordData return early until then, because the fields they use are assigned during
    /// loading.
    /// </summary>
    private bool hasLoad;

    /// <summary>
    /// Reuses an arena panel the UI manager already holds and reactivates its root; otherwise it
    /// opens the prefab and returns whatever OpenScene gives back.
    /// </summary>
    static public ArenaPanel Open()
    {
        ArenaPanel panel = UIManager.Instance.FindUISceneByType<ArenaPanel>(true);
        if (null == panel )
        {
            panel = UIManager.Instance.OpenScene<ArenaPanel>("UI/Panel/ArenaPanel/ArenaPanel", true, false);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        return panel;
    }
    	
    /// <summary>
    /// Closes only when an instance is found, so calling it with no arena panel open does nothing.
    /// </summary>
    static public void Close()
    {
        ArenaPanel panel = UIManager.Instance.FindUISceneByType<ArenaPanel>(false);
        if (null != panel)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    protected override void OnLoadPanelUI()
    {
        base.OnLoadPanelUI();

        m_bgTextures = new List<UITexture>();

        // The arena model camera is opened here and closed in OnPreDestroy, so the challenger
        // models have a camera to render them while the panel lives.
        UIManager.Instance.OpenCamera(Common.CameraType.ARENA_MODEL_CAMERA);

        Transform challenger = m_panelOffset.Find("PlayerCardsShow/List");
        m_challengers = new Transform[ChallengerCount];
        m_playerSkins = new List<PlayerSkinUI>();
        // The first child's name serves as a base, so slots are named base0, base1, base2 until
        // InitTargetsData renames them to role IDs.
        string childName = challenger.GetChild(0).name;
        for (int i = 0; i < ChallengerCount; ++i )
        {
            // The prefab may hold fewer cards than ChallengerCount; missing ones are cloned from
            // the first child and reparented under the list so GetChild(i) below has a card to
            // return.
            if(i >= challenger.childCount)
            {
                GameObject child = UnityEngine.Object.Instantiate(challenger.GetChild(0).gameObject) as GameObject;
                if (child != null)
                {
                    child.transform.parent = challenger;
                    UnityUtils.Reset(child.transform);
                }
            }            
            m_challengers[i] = challenger.GetChild(i);
            m_challengers[i].name = childName + i.ToString();
        }
        // The grid is laid out again after cloning so the added cards get their own positions.
        UIGrid grid = challenger.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }

        Transform bgRoot = m_panelOffset.Find("Bg");
        AddTextrue("Textures/UI/Base_Bg_40", bgRoot);

        //vip面板
        Transform picState = m_panelOffset.Find("ContentsFrame/PlayerArenaStatusClip");
        m_randNum = picState.Find("ArenaRank_Label/Sprite").GetComponent<UIArrayTexture>();
        m_powerNum = picState.Find("ArenaBattleValue_Label/Sprite").GetComponent<UIArrayTexture>();
        m_challengeNum = picState.Find("ArenaChallengeCount_Label").GetComponent<UILabel>();

        //交互面板
        Transform interaction = m_panelOffset.Find("ContentsFrame/PlayerArenaInteraction");
        m_refreshButtonSprite = m_panelOffset.Find("ContentsFrame/PlayerArenaInteraction/RefreshOpponent_Btn").GetComponent<UISprite>();
        // If a countdown was already started before this point, for example by the refresh in
        // Awake, the button starts grey to match the state Update will later clear.
        if (m_refreshTimeCD > 0f)
        {
            m_refreshButtonSprite.color = Color.gray;
        }

        m_refreshButtonText = m_panelOffset.Find("ContentsFrame/PlayerArenaInteraction/RefreshOpponent_Btn/Label").GetComponent<UILabel>();
        m_refreshText = m_refreshButtonText.text;

        m_desc = interaction.Find("jjc_rewardtimetext").GetComponent<UILabel>();
        m_battleRecord = m_panelOffset.Find("SubPanel/BattleRecordPanel").gameObject.AddComponent<ArenaBattleRecordSubPanel>();
        
        // Cached manager data is drawn first and callbacks are subscribed afterwards; later server
        // replies then redraw through InitLocalData and InitTargetsData.
        InitArenaData();
            
        InitArenaEvent();
        hasLoad = true;
    }
    /// <summary>
    /// Requests a fresh challenger list as soon as the component wakes and starts the refresh
    /// countdown; OnClick_Refresh checks m_refreshButtonSprite for null because it may not be
    /// assigned yet here.
    /// </summary>
    void Awake()
    {
        OnClick_Refresh(null);
    }

    /// <summary>
    /// When the panel is reactivated, for example by Open, each existing model gets an Update call;
    /// null slots are skipped, and the list itself is null before loading.
    /// </summary>
    void OnEnable()
    {
        if (m_playerSkins != null)
        {
            for (int i = 0; i < m_playerSkins.Count; ++i)
            {
                if(m_playerSkins[i] != null)
                {
                    m_playerSkins[i].Update();
                }
            }
        }
    }

    /// <summary>
    /// Loads a texture asynchronously onto the UITexture of trans, recording it in
    /// m_dynaUsedTextures and the UITexture in m_bgTextures so OnPreDestroy can unload it. If the
    /// panel or its root is gone when the load completes, the texture is unloaded at once instead
    /// of being kept.
    /// </summary>
    void AddTextrue(string path, Transform trans)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            Texture2D tex = retObject as Texture2D;
            if (null != tex)
            {
                // null != this uses Unity's overloaded comparison, which is true only while this
                // component has not been destroyed.
                if (null != m_dynaUsedTextures && null != this && null != base.rootTransform)
                {
                    m_dynaUsedTextures.Add(tex);
                    if (trans != null)
                    {
                        UITexture texShower = trans.GetComponent<UITexture>();
                        if (texShower != null)
                        {
                            texShower.mainTexture = tex;
                            m_bgTextures.Add(texShower);
                        }
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }, 0);
    }

    // 竞技场交互事件
    void InitArenaEvent()
    {
        Transform interaction = m_panelOffset.Find("ContentsFrame/PlayerArenaInteraction");
        UIEventListener.Get(interaction.Find("KingWorship_Btn").gameObject).onClick += OnClick_KingWorship;
        UIEventListener.Get(interaction.Find("BattleRecord_Btn").gameObject).onClick += OnClick_Record;
        UIEventListener.Get(interaction.Find("RefreshOpponent_Btn").gameObject).onClick += OnClick_Refresh;
        
        // Each += here has a matching -= in OnPreDestroy; a callback added without being removed
        // there would let the manager call into a destroyed panel.
        ArenaPanelManager.Instance.selfBattleInfoCallBack += InitLocalData;
        ArenaPanelManager.Instance.challengersInfoCallBack += InitTargetsData;
        ArenaPanelManager.Instance.updatePlayerModel += ReSetPlayerModel;
        ArenaPanelManager.Instance.recordCallBack += ReSetRecordData;
    }

    /// <summary>
    /// Either cached value may be null before the server has replied; each part is drawn only when
    /// present.
    /// </summary>
    public void InitArenaData()
    {
        if (ArenaPanelManager.Instance.localBattleInfo != null)
        {
            InitLocalData(ArenaPanelManager.Instance.localBattleInfo);
        }

        if (ArenaPanelManager.Instance.challengers != null)
        {
            InitTargetsData(ArenaPanelManager.Instance.challengers);
        }
    }

    /// <summary>
    /// Prefix entry placed before the rank digits, both for the local rank and for each
    /// challenger's rank.
    /// </summary>
    UIArrayTexture.StrAndChar numChar = new UIArrayTexture.StrAndChar("~");
    //里面是字符串，码表是从0来的
    private void InitLocalData(SelfBattleInfo info)
    {
        // Rank is drawn as the prefix followed by its digits, with 'A' as the base character;
        // power is drawn with '1' as its base.
        m_randNum.SetStrContent(Color.white, new UIArrayTexture.StrAndChar[] { numChar, new UIArrayTexture.StrAndChar(info.m_ranksort.ToString(), (char)('A'))});
        m_powerNum.SetStrContent(info.m_fightingCapacity.ToString(), Color.white, '1');

        // Shows remaining attempts. Within the free allowance it shows free remaining over free
        // total; after that, paid remaining over paid total. With freetimes 5 and max 10, cur 2
        // shows 3/5, and cur 7 also shows 3/5, from 10-7 over 10-5.
        int freeTimes = Database.Cfgglobalsetup.GetInt("jjc_1v1_freetimes");
        if(info.m_cur_ChallengeTimes < freeTimes)
        {
            m_challengeNum.text = (freeTimes - info.m_cur_ChallengeTimes).ToString() + "/" + freeTimes.ToString();
        }
        else
        {
            m_challengeNum.text = (info.m_max_ChallengeTimes - info.m_cur_ChallengeTimes).ToString() + "/" + (info.m_max_ChallengeTimes - freeTimes).ToString();
        }
    }

    /// <summary>
    /// Maps each decimal digit of value to s plus (digit minus '1') and appends it after addstr, or
    /// after "" when addstr is null. For example, s='A' and value 12 give 'A' then 'B', so "AB";
    /// the digit 0 maps to the character just before s.
    /// </summary>
    private string GetNumberStr(char s, string addstr, ulong value)
    {
        string src = value.ToString();
        string str = addstr == null ? "" : addstr;
        for (int i = 0; i < src.Length; ++i )
        {
            str += ((char)(s + ((int)src[i] - (int)('1')))).ToString();
        }
        return str;
    }

    /// <summary>
    /// Rebuilds every slot: old models are destroyed first, then each slot with a list entry is
    /// filled and the rest are hidden. Hidden slots add nothing to m_playerSkins, so its indices
    /// match slot indices because shown slots come first.
    /// </summary>
    private void InitTargetsData(List<ArenaPanelManager.ChallengerInfo> targetList)
    {
        for (int i = 0; i < m_playerSkins.Count; ++i)
        {
            if(m_playerSkins[i] != null)
            {
                m_playerSkins[i].Destroy();
            }
        }
        m_playerSkins.Clear();

        for (int i = 0; i < ChallengerCount; ++i)
        {
            if(i >= targetList.Count)
            {
                m_challengers[i].gameObject.SetActive(false);
                continue;
            }

            m_challengers[i].gameObject.SetActive(true);
            LadderTargetInfo battleInfo = targetList[i].battleInfo;
            bool isRobot = !ArenaPanelManager.Instance.CheckRoleIDIsPlayer(battleInfo.m_roleID);
            // The slot is renamed to the role ID so ReSetPlayerModel can match a later model reply
            // against it.
            m_challengers[i].name = battleInfo.m_roleID.ToString();

            //名字
            UILabel name = m_challengers[i].Find("Name").GetComponent<UILabel>();
            // A robot's name is stored in PlayerPrefs under the key rank_roleID, so the same robot
            // keeps its generated name across refreshes and sessions; a new name is generated only
            // when none is stored.
            if (isRobot)
            {
                string localString = battleInfo.m_ranksort + "_" + battleInfo.m_roleID;
                if(!string.IsNullOrEmpty(PlayerPrefs.GetString(localString)))
                {
                    battleInfo.m_name = PlayerPrefs.GetString(localString);
                }
                else
                {
                    battleInfo.m_name = RandName((Sex)battleInfo.m_sex, localString);
                }
            }
            name.text = battleInfo.m_name;
            name.gameObject.SetActive(true);

            //排名
            UIArrayTexture rank = m_challengers[i].Find("Rank").GetComponent<UIArrayTexture>();
            rank.SetStrContent(Color.white, new UIArrayTexture.StrAndChar[] { numChar, new UIArrayTexture.StrAndChar(battleInfo.m_ranksort.ToString(), (char)('A'))});
            rank.gameObject.SetActive(true);

            //战力
            UIArrayTexture useScore = m_challengers[i].Find("Power").GetComponent<UIArrayTexture>();
            useScore.SetStrContent(battleInfo.m_fightingCapacity.ToString(), Color.white, '1');
            useScore.gameObject.SetActive(true);
            
            //模型                  
            GameObject modelParent = m_challengers[i].Find("Model").gameObject;            
            PlayerSkinUI skin = null;
            if (isRobot) //机器人ID和玩家的对不起来
            {
                // Robots get a model from the monster config keyed by their role ID. Real players
                // need the model info that comes with the list; without it the slot gets a null
                // skin, which is still added to keep the slot order.
                skin = InitMonsterModel((int)battleInfo.m_roleID);
            }
            else
            {
                if(targetList[i].modelInfo != null)
                {
                    skin = InitPlayerModel(targetList[i].modelInfo);
                    skin.SetFashion(targetList[i].modelInfo.m_fashionIDs);
                    skin.Play("idle", WrapMode.Once);
                }
            }         
            if(skin != null)
            {
                skin.SetModelParent(modelParent, modelParent, new Vector3(0, 180, 0), m_modelScale);
            }
            m_playerSkins.Add(skin);

            //按钮
            UIEventListener lis = UIEventListener.Get(m_challengers[i].Find("Button").gameObject);
            // The button carries its challenger's info so OnClick_Challenge can read it back from
            // the listener.
            lis.parameter = battleInfo;
            // The handler is detached before it is attached, so each rebuild leaves it attached
            // only once.
            lis.onClick -= OnClick_Challenge;
            lis.onClick += OnClick_Challenge;           
        }
    }

    /// <summary>
    /// Returns null for ID 0 or when no monster config row exists, so callers must handle a missing
    /// model.
    /// </summary>
    private PlayerSkinUI  InitMonsterModel(int monsterID)
    {
        if (monsterID != 0)
        {
            Cfgmonster data = Cfgmonster.Get(monsterID);
            if (data != null)
            {
                return new PlayerSkinUI(data.race, data.sex, data.career, data.head, data.weapon, data.body, data.wingLv, PelroTo.LayerUtils.UIRole);
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the equipment list for a cloth and a weapon entry; when several of one type appear,
    /// the last one wins, and the value stays 0 when none is found or the list is null.
    /// </summary>
    private PlayerSkinUI InitPlayerModel(GS2U_SendPropList info)
    {
        List<PlayerEquip> equipIds = info.m_equipIDList;
            int weapon = 0;
            int dress = 0;
            if (equipIds != null)
            {
                for (int i = 0; i < equipIds.Count; ++i)
                {
                    PlayerEquip equip = equipIds[i];
                    if (equip != null)
                    {
                        Database.Cfgequipment equipData = Database.Cfgequipment.GetFromDict((int)equip.m_equipID);
                        if (equipData != null)
                        {
                            if (equipData.Type == (int)EQUIPTYPE.EQUIPTYPE_CLOTH)
                            {
                                dress = equipData.ID;
                            }
                            else if (equipData.Type == (int)EQUIPTYPE.EQUIPTYPE_WEAPON)
                            {
                                weapon = equipData.ID;
                            }
                        }
                    }
                }
            }
            return new PlayerSkinUI((int)info.m_race, (int)info.m_sex, (int)info.m_career, info.m_head, weapon, dress, info.m_wingLevel, PelroTo.LayerUtils.UIRole);
    }

    /// <summary>
    /// Builds a name from the first part of one random row and the gendered part of another.
    /// Random.Range with int bounds excludes its maximum, so rows 1 to rowCount-1 are drawn, and
    /// the name stays empty if a row is missing. It retries recursively when the name equals a
    /// current challenger's or the local player's name, then stores the accepted name under
    /// localString.
    /// </summary>
    private string RandName(Sex sex, string localString)
    {
        string name = "";
        Cfgrndname firstData = Cfgrndname.Get(UnityEngine.Random.Range(1, Cfgrndname.rowCount));
        Cfgrndname secondData = Cfgrndname.Get(UnityEngine.Random.Range(1, Cfgrndname.rowCount));
        if (firstData != null && secondData != null)
        {
            name = firstData.firstname + (sex == Sex.Male ? secondData.boyname : secondData.girlname);
        }

        if (ArenaPanelManager.Instance.challengers != null)
        {
            for (int i = 0; i < ArenaPanelManager.Instance.challengers.Count; ++i)
            {
                if (ArenaPanelManager.Instance.challengers[i].battleInfo.m_name == name)
                {
                    return RandName(sex, localString);
                }
            }
        }

        if (PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name) == name)
        {
            return RandName(sex, localString);
        }
        PlayerPrefs.SetString(localString, name);
        return name;
    }

    // 刷新倒计时
    void Update()
    {
        if (m_refreshTimeCD > 0)
        {
            m_refreshTimeCD -= Time.deltaTime;
            if (m_refreshButtonText != null)
            {
                m_refreshButtonText.text = m_refreshText + "(" + m_refreshTimeCD.ToString("0.0") + ")";           
            }

            if (m_refreshTimeCD <= 0)
            {
                if (m_refreshButtonText != null)
                {
                    m_refreshButtonText.text = m_refreshText;
                }

                if (m_refreshButtonSprite != null)
                {
                    m_refreshButtonSprite.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Releases what loading acquired: the model camera, background textures, challenger models and
    /// the four manager callbacks, so later manager replies no longer reach this panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.ARENA_MODEL_CAMERA);
        }

        for (int i = 0; i < m_bgTextures.Count; i++)
        {
            UITexture tex = m_bgTextures[i];
            Common.CommonHelper.UIHelps.UnloadTexture(ref tex); 
        }

        for (int i = 0; i < m_playerSkins.Count; ++i )
        {
            if(m_playerSkins[i] != null)
            {
                m_playerSkins[i].Destroy();
            }
        }
        m_playerSkins.Clear();
        
        ArenaPanelManager.Instance.selfBattleInfoCallBack -= InitLocalData;
        ArenaPanelManager.Instance.challengersInfoCallBack -= InitTargetsData;
        ArenaPanelManager.Instance.updatePlayerModel -= ReSetPlayerModel;
        ArenaPanelManager.Instance.recordCallBack -= ReSetRecordData;
    }

    /// <summary>
    /// Shows a confirm dialog and runs func only from the confirm button. With no money cost the
    /// plain confirm text is used; otherwise the amount is shown in green with the currency name,
    /// and bound gold or bound diamond is named as plain gold or diamond.
    /// </summary>
    public void ChallengeTagCostConfirm(Action func)
    {
        if(!hasLoad)
        {
            return;
        }

        string msg = string.Format(TextManager.GetText_S(TextDef.common_Arena_ChallengeConfirm));
        SelfBattleInfo info = ArenaPanelManager.Instance.localBattleInfo;

        if (info.m_money > 0)
        {
            string costName = string.Empty;
            string costValue = string.Empty;
            WealthType costType = (WealthType)info.m_moneyType;
            if (costType == WealthType.BindGold) { costType = WealthType.Gold; };
            if (costType == WealthType.BindDiamond) { costType = WealthType.Diamond; };
            costName = RoleDefine.GetNameOfWealthyType((int)costType);
            costValue = info.m_money.ToString();
            msg = string.Format(TextManager.GetText_S(TextDef.common_Arena_ChallengeCostConfirm), Common.CommonHelper.UIHelps.GetUILabelColorStr(costValue, Color.green), costName);
        }

        ButtonInformation leftHandler = new ButtonInformation();
        ButtonInformation rightHandler = new ButtonInformation();
        leftHandler.buttonDelegate = delegate(GameObject _go)
        {
            func();
        };
        leftHandler.buttonName = TextManager.Instance.GetTextConfirm();
        rightHandler.buttonName = TextManager.Instance.GetTextCancel();
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, msg, leftHandler, rightHandler, 40, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// True when the arena map has no settings row or when its level's scene asset is present;
    /// OnClick_Challenge sends nothing when it returns false.
    /// </summary>
    static public bool CheckBrameroExist()
    {
        Cfgmapsetting cfg = Cfgmapsetting.Get(msr_arenaMapID);
        return cfg == null || ResourcePatch.CheckSceneAssetFile(cfg.id, cfg.GetLevelName());
    }

    private void OnClick_KingWorship(GameObject go)
    {
        ArenaPanelManager.Instance.RequestKingList();
        ArenaKingWorshipPanel.Open(transform);
    }

    private void OnClick_Record(GameObject go)
    {
        ArenaPanelManager.Instance.RequestRecord();
        m_battleRecord.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clicks during the cooldown are ignored, so this panel sends at most one list request every
    /// RefreshTimeCD seconds.
    /// </summary>
    private void OnClick_Refresh(GameObject go)
    {
        if (m_refreshTimeCD <= 0f)
        {
            ArenaPanelManager.Instance.RequestLadderTargetList();
            m_refreshTimeCD = ArenaPanel.RefreshTimeCD;

            if (m_refreshButtonSprite != null)
            {
                m_refreshButtonSprite.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Reads back the challenger stored by InitTargetsData. After confirmation it closes the daily
    /// panel and challenges a real player by role ID, or a robot by rank and name, also saving the
    /// robot's name under a fixed PlayerPrefs key.
    /// </summary>
    private void OnClick_Challenge(GameObject go)
    {
        LadderTargetInfo info = UIEventListener.Get(go).parameter as LadderTargetInfo;
        if (null != info)
        {
            ChallengeTagCostConfirm(delegate
            {
                if (ArenaPanel.CheckBrameroExist())
                {
                    NewDailyPanel.Close();

                    if (ArenaPanelManager.Instance.CheckRoleIDIsPlayer(info.m_roleID))
                    {
                        ArenaPanelManager.Instance.ChallengeByRoleID(info.m_roleID);
                    }
                    else
                    {
                        ArenaPanelManager.Instance.ChallengeByRank(info.m_ranksort, info.m_name);
                        PlayerPrefs.SetString("ArenaMonsterName", info.m_name);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Finds the slot whose name equals the reply's role ID, builds the new model, destroys the old
    /// entry at the same index and stores the new one; replies for role IDs not shown are ignored.
    /// </summary>
    public void ReSetPlayerModel(GS2U_SendPropList info)
    {
        if (info == null || !hasLoad)
        {
            return;
        }
        for (int i = 0; i < ChallengerCount; ++i)
        {
            if (m_challengers[i].name == info.m_roleID.ToString())
            {
                PlayerSkinUI skin = InitPlayerModel(info);
                skin.SetFashion(info.m_fashionIDs);
                skin.Play("idle", WrapMode.Once);

                GameObject modelParent = m_challengers[i].Find("Model").gameObject;
                if (skin != null)
                {                    
                    skin.SetModelParent(modelParent, modelParent, new Vector3(0, 180, 0), m_modelScale);
                }

                // 先销毁原来的
                if (m_playerSkins[i] != null)
                {
                    m_playerSkins[i].Destroy();
                }

                // 把新的设置进去
                m_playerSkins[i] = skin;
                break;
            }
        }
    }

    /// <summary>
    /// Shows the battle record sub-panel and passes it the notes whenever a record reply arrives
    /// after loading, whether or not the record button was pressed.
    /// </summary>
    public void ReSetRecordData(GS2U_BattleNotes info)
    {       
        if (null != m_battleRecord && hasLoad)
        {
            m_battleRecord.gameObject.SetActive(true);
            m_battleRecord.SetBattleNotes(info);
        }
    }
}
