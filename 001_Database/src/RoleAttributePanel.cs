/*
 * Drives the main-screen character header: portrait, name, level, HP and SP bars, courage fill,
 * experience bar, world-exp bonus label, VIP badge, total force, buff icons and the PK-mode
 * switch. OnUIResLoaded caches the widgets, subscribes handlers to the Sig signals and fills every
 * display from LPersistentData.props. After that, the signal handlers keep the display current,
 * and Destroy removes those subscriptions. OnUpdate ticks once a second to auto-use an item when
 * HP drops below a server-set fraction and to refresh the buff countdown labels. Buff data flows
 * from m_userInfoAry through UpdateIconPos into bufnumList, plus an optional experience node, and
 * from there into the instantiated rows in m_buffList and the six grid slots.
 */
using System.Collections.Generic;
using Common;
using Common.CommonHelper;
using Database;
using Friends;
using PelnoTra;
using Locale;
using Game;
using MountAndPet;
using PlayerInfo_Panel;
using UnityEngine;

/// <summary>
/// Overrides OnUpdate and OnUIResLoaded from UIScene and relies on its hasLoaded flag and
/// rootTransform.
/// </summary>
public class RoleAttributePanel : UIScene
{
    #region private var
    private const float waitTime = 1f;
    /// <summary>
    /// Time.time of the last once-per-second tick in OnUpdate; starting at 0 means the first tick
    /// fires as soon as Time.time reaches 1.
    /// </summary>
    private float curTime = 0f;
    private int worldMinLevel;           //世界等级起始等级
    private Transform headOffset;
    private UIProgressBar m_bloodChange;
    private HeadBloodEff m_bloodChangeEffect;
    private UIProgressBar m_blueChange;
    private UISprite m_energyChange;
    private UIWidget m_blueChangeEffect;
    private UISprite m_headPicture;
    private UILabel m_level;
    private UILabel m_name;
    private GameObject m_roleButton;
    private Transform expOffset;
    private UIProgressBar m_curExp;
    private UILabel m_expLabel;
    private UILabel m_expFactor;
    private GameObject m_expFactorIcon;
    private UILabel m_worldExp;
    private UISprite m_vipIcon;
    private UILabel m_vipName;
    private GameObject m_buffPool;
    private UILabel m_totalForce;
    private UITexture m_roletexture;
    private Transform m_buffPanel;
    private UISprite m_buffBg;
    private UIGrid m_buffGrid;
    private GameObject m_buff;
    private List<GameObject> m_buffList;
    /// <summary>
    /// Cached maxima used as denominators for the bars. A value of 0 means "not loaded yet", which
    /// is the condition InitMaxHpMp checks before it refills them.
    /// </summary>
    private int m_maxHP;
    private int m_maxMP;
    private int m_maxEnergy;
    private int m_race;
    private int m_sex;
    private int m_career;
    private int m_headID;
    private int m_curLevel;
    private int m_maxExp;
    //======
    private float useHp
    {
        // Fraction of max HP below which AddHpPc uses an item. The server setting is a percentage,
        // so a setting of 60 gives 0.6; with m_maxHP 1000 the item is used once HP drops below
        // 600.
        get
        {
            uint iValue = 0;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)35003, ref iValue, 60u);
            return (1f * iValue) / 100f;
        }
    }
    #endregion

    //========================
    //自动加血
    void AddHpPc()
    {
        // Runs once per second from OnUpdate. It returns early on map 7002 or a battle-royale map,
        // when props are missing, or in an arena. It also does nothing unless the local player
        // exists, is alive and is under the useHp threshold.
        PelnoTra.Character player = localPlayer;
        RolePropertyComponent props = getProps;

        if (WorldState.activeScene != null)
        {
            // The map-id check happens before the props check, so these maps never auto-use an
            // item even when props are loaded.
            if (WorldState.activeScene.mapId == 7002 || MapUtil.MapIsBattleRoyale(WorldState.activeScene.mapId))
            {
                return;
            }
        }

        if (null == props)
        {
            return;
        }

        int cur = props.GetBaseProp<int>(RolebaseAttribute.Hp);
        Scene scene = WorldState.activeScene;
        // setting stays null when there is no active scene; MapUtil.MapIsArena receives that null
        // as is.
        Cfgmapsetting setting = scene == null ? null : Cfgmapsetting.Get(scene.mapId);

        //Trigger the follow condition
        if (cur < m_maxHP * useHp && null != player && !player.IsDead() && !MapUtil.MapIsArena(setting))
        {
            // The backpack manager chooses which item to use; when it returns null nothing is
            // sent, and the check repeats on the next one-second tick.
            Goods.GoodsInfoBase item = Singleton<Goods.BackpackInfoManager>.Instance.GetUseItemInfo();
            if (null != item)
            {
                // Requests one use of the chosen item by its uid and id; the remaining arguments
                // are passed through to the backpack manager unchanged.
                Goods.BackpackInfoManager.SendPlayerUseItem(item.m_uid, (int)item.m_id, 1, false, 0.5f);
            }
        }
    }

    /// <summary>
    /// Nothing runs until the UI resources have loaded, because both steps below touch widgets
    /// cached in OnUIResLoaded.
    /// </summary>
    public override void OnUpdate()
    {
        //check if ready
        if (!hasLoaded)
        {
            return;
        }

        //check update condition
        if (Time.time - curTime >= 1f)
        {
            // The healing check and the buff countdown share the same one-second gate, so each
            // runs at most once per second regardless of frame rate.
            AddHpPc();
            curTime = Time.time;
            // Runs after the curTime reset, so a slow buff refresh does not delay the next tick's
            // timing.
            UpdateBuffTime();
        }
    }


    PelnoTra.Character localPlayer
    {
        get
        {
            Scene scene = WorldState.activeScene;
            // Returns null while no scene is active; AddHpPc treats that as "no player" and skips
            // the item use.
            return null == scene ? null : scene.GetLocalPlayer();
        }
    }

    RolePropertyComponent getProps
    {
        get
        {
            // Every property read in this panel goes through this accessor, and callers null-check
            // the result because props may not exist yet.
            return LPersistentData.props;
        }
    }
    //========================
    protected override void OnUIResLoaded()
    {
        worldMinLevel = Goods.GoodsValue.GetInt("worldlevel_exp", 35);      //设定世界等级经验的最小副本等级
        //UI---cache
        headOffset = rootTransform;
        // All widget lookups are by child path under rootTransform. A renamed prefab node makes
        // FindChild return null, and the GetComponent call that follows then throws.
        m_roleButton = headOffset.FindChild("Head").gameObject;
        m_headPicture = m_roleButton.transform.FindChild("Sprite").GetComponent<UISprite>();
        m_bloodChange = headOffset.FindChild("BloodChange/Change").GetComponent<UIProgressBar>();
        // RequireComponent is used here instead of GetComponent, so the effect object is given a
        // HeadBloodEff even if the prefab lacks one.
        m_bloodChangeEffect = headOffset.FindChild("BloodChange/Effect").gameObject.RequireComponent<HeadBloodEff>();
        m_blueChange = headOffset.FindChild("BlueChange/Change").GetComponent<UIProgressBar>();
        m_energyChange = headOffset.FindChild("Energy").GetComponent<UISprite>();
        m_blueChangeEffect = headOffset.FindChild("BlueChange/Effect").GetComponent<UIWidget>();
        m_level = headOffset.FindChild("Level").GetComponent<UILabel>();
        m_name = headOffset.FindChild("Name").GetComponent<UILabel>();
        // The experience bar lives under the MainPanel ancestor rather than under this panel's own
        // root, so it is found by walking up the parent chain first.
        expOffset = UnityUtils.GetParentTrans(rootTransform, "MainPanel").FindChild("BottomLeft/ExpOffset");
        m_curExp = expOffset.FindChild("ExpPanel/CurExp").GetComponent<UIProgressBar>();
        m_expLabel = expOffset.FindChild("ExpLabel").GetComponent<UILabel>();
        m_expFactor = expOffset.FindChild("ExpFactor").GetComponent<UILabel>();
        m_worldExp = expOffset.FindChild("WorldExpFactor").GetComponent<UILabel>();
        m_buffPool = headOffset.FindChild("buff").gameObject;
        m_roletexture = headOffset.FindChild("HeadTexture").GetComponent<UITexture>();
        m_buffPanel = headOffset.FindChild("buff/buffpanel");
        m_buffBg = headOffset.FindChild("buff/BuffBg").GetComponent<UISprite>();
        m_buffGrid = headOffset.FindChild("buff/Grid").GetComponent<UIGrid>();
        m_buff = headOffset.FindChild("buff/Buff").gameObject;
        // Every prebuilt grid slot gets the same click handler, which toggles the detailed buff
        // list.
        for (int i = 0; i < m_buffGrid.transform.childCount; i++)
        {
            UIEventListener.Get(m_buffGrid.transform.GetChild(i).gameObject).onClick += new UIEventListener.VoidDelegate(BufNumOnClick);
        }
        // Must be created before InitBuffIcon below. UpdateIconPos calls m_buffList.Clear()
        // outside its null check.
        m_buffList = new System.Collections.Generic.List<GameObject>();
        m_totalForce = headOffset.FindChild("totalFroce/Label").GetComponent<UILabel>();

        // The null check only guards the listener; m_headPicture above was already read through
        // m_roleButton.
        if (null != m_roleButton)
        {
            UIEventListener.Get(m_roleButton).onClick += OnClick_Role;
        }
        m_vipName = rootTransform.FindChild("VIPName").GetComponent<UILabel>();
        m_vipIcon = rootTransform.FindChild("VIPIcon").GetComponent<UISprite>();
        UIEventListener.Get(m_vipIcon.gameObject).onClick += OnClick_Vip;

        // The order matters: GetBroadcast subscribes before Initialize fills the values, and
        // InitBuffIcon runs after m_buffList exists.
        UpdateVipIcon();
        UpdateWorldExp();
        GetBroadcast();
        // Fills the level, name, bars and portrait from the current properties; it returns without
        // drawing anything when props are still null.
        Initialize();           //initialize playerinfos
        InitExpSprite();
        // Builds the buff display from the local player's existing buff cache, since buffs added
        // before this point raised no OnAddBuff for this panel.
        InitBuffIcon();

        InitPKModeUI();         //相关战场模式
        ChangeTotalFroce();
    }

    //========================
    //data initial
    private void Initialize()
    {
        // Also called from InitBattleInfo when all battle properties are (re)initialised, so it
        // must be safe to run more than once.
        RolePropertyComponent props = getProps;
        if (null == props)
        {
            return;
        }
        // Runs before ChangeBlood and ChangeBlue so the maxima they divide by are filled in.
        InitMaxHpMp();
        //角色的基础HP与基础SP（觉得不需要转成int）
        m_curLevel = props.GetBaseProp<int>(RolebaseAttribute.Level);
        int cHp = props.GetBaseProp<int>(RolebaseAttribute.Hp);
        int cSp = props.GetBaseProp<int>(RolebaseAttribute.Sp);
        int cExp = props.GetBaseProp<int>(RolebaseAttribute.Exp);
        int cCourage = props.GetBaseProp<int>(RolebaseAttribute.CurCourage);
        m_race = props.GetBaseProp<int>(RolebaseAttribute.Race);
        m_sex = props.GetBaseProp<int>(RolebaseAttribute.Sex);
        m_career = props.GetBaseProp<int>(RolebaseAttribute.Career);
        m_headID = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
        m_maxExp = props.GetBaseProp<int>(RolebaseAttribute.MaxExp);
        m_maxEnergy = props.GetBaseProp<int>(RolebaseAttribute.MaxCourage);

        // The portrait sprite is chosen from race, sex, career and head id; OnPicDownloadHandler
        // may later replace it with a downloaded texture.
        PlayerCareer.SetHeadIcon(m_race, m_sex, m_career, m_headID, m_headPicture);
        m_level.text = m_curLevel.ToString();
        //Initialize the character's icon (gm only use icon and name.)
        m_name.text = props.GetBaseProp<string>(RolebaseAttribute.Name);
        // relativeValue false tells HeadBloodEff that this is an absolute refresh, not a change
        // from damage or healing.
        ChangeBlood(cHp, m_maxHP, false);
        ChangeBlue(cSp, m_maxMP);
        ChangeExp(cExp, m_maxExp);
        ChangeEnergy(cCourage, m_maxEnergy);        //主界面上的勇气值显示问题
        // Tries the downloaded head picture right away; if it is not cached yet, the onPicDownload
        // event calls the same handler later.
        OnPicDownloadHandler(props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
    }

    private void InitEnterSceneForce(int force)
    {
        // Runs on scene entry and ignores its force argument. It shows the player's
        // GetForce(false) plus the MAndPManager battle value, while ChangeTotalFroce shows
        // GetForce(true) alone.
        var scene = WorldState.activeScene;
        var mainUser = scene != null ? scene.GetLocalPlayer() : null;
        if (m_totalForce && mainUser != null)
        {
            var playerForce = mainUser.GetForce(false);
            var mapDataForce = (ulong)Singleton<MAndPManager>.Instance.GetCurBattleValue();
            m_totalForce.text = (playerForce + mapDataForce).ToString();
        }
    }

    //Initialize the exp sprites
    private void InitExpSprite()
    {
        // Converts screen pixels to UIRoot units. With activeHeight 720 on a 2560×1440 screen,
        // rateX is 0.5, so the screen is 1280 units wide.
        float rateX = (float)Common.UIManager.Instance.root.GetComponent<UIRoot>().activeHeight / ScreenTool.height;

        UISprite expsprite = expOffset.FindChild("ExpPanel/CurExp").GetComponent<UISprite>();
        UISprite expbgsprite = expOffset.FindChild("BackGround").GetComponent<UISprite>();

        // The background is 46 units narrower than the screen; in the 1280-unit example it is 1234
        // units wide.
        expbgsprite.width = (int)(ScreenTool.width * rateX - 46f);
        // The panel rect is centred at half the width (640 in the example), spans the full width
        // and is 16 units tall.
        expOffset.FindChild("ExpPanel").GetComponent<UIPanel>().SetRect(ScreenTool.width * rateX / 2, 2, ScreenTool.width * rateX, 16f);
    }

    //=============================
    private void BufNumOnClick(GameObject obj)
    {
        // The panel closes only when both the list and its background are active; any other state
        // opens both and rebuilds the rows.
        if (m_buffPanel.gameObject.activeSelf && m_buffBg.gameObject.activeSelf)
        {
            m_buffPanel.gameObject.SetActive(false);
            m_buffBg.gameObject.SetActive(false);
            return;
        }
        m_buffPanel.gameObject.SetActive(true);
        m_buffBg.gameObject.SetActive(true);
        // The rows are rebuilt on open, so the list reflects the current buffs instead of whatever
        // was last drawn.
        UpdateIconPos();
    }
    public void CloseBufShowPanel()
    {
        // Does nothing unless both parts are open, so it is safe to call whenever the buff list
        // becomes empty.
        if (m_buffPanel.gameObject.activeSelf && m_buffBg.gameObject.activeSelf)
        {
            m_buffPanel.gameObject.SetActive(false);
            m_buffBg.gameObject.SetActive(false);
        }
    }

    private void OnAttributeChangeUInt64(Character character, RolebaseAttribute type, ulong value)
    {
        // Only changes to the local player trigger a recalculation of total force; other
        // characters' UInt64 attribute broadcasts are ignored.
        if (character != null && character.IsLocalPlayer())
        {
            ChangeTotalFroce();
        }
    }
    //登录时就刷新一次战力
    public void OnInitForce(Character character)
    {
        // The character argument is ignored; the force is always read from the scene's local
        // player.
        ChangeTotalFroce();
    }
    private void ChangeTotalFroce()
    {
        // Leaves the label untouched when there is no scene or no local player, so the last value
        // stays visible.
        Scene scene = WorldState.activeScene;
        LocalPlayer mainUser = scene != null ? scene.GetLocalPlayer() : null;
        if (mainUser != null && m_totalForce != null)
        {
            var power = mainUser.GetForce(true);
            m_totalForce.text = power.ToString();
        }
    }
    #region 添加主界面的广播监听
    void GetBroadcast()
    {
        // Every subscription here except onPicDownload has a matching removal in Destroy;
        // onPicDownload is removed there behind a singleton null check.
        Sig.scene.slot_RoleDead += OnRoleDead;                                  //玩家死亡
        Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;          //属性值变化广播接口
        Sig.property.slot_BattleProp += OnBattlePropChange;                     //战斗属性变化的广播接口
        Sig.property.slot_AllBattlePropInit += InitBattleInfo;                  //战斗属性初始化接口
        Sig.skill.slot_AddBuff += OnAddBuff;                                    //加Buff接口
        Sig.skill.slot_DeleteBuff += OnDeleteBuff;                              //删Buff接口
        Sig.skill.slot_UpdateBuff += OnUpdateBuff;                              //Buff状态更改广播接口
        Sig.GameData.slot_LPersistentData_Cleared += InitBuffIcon;              //切换场景时，重新初始化
        Sig.property.slot_AttributeChange_UInt64 += OnAttributeChangeUInt64;    //战力广播
        // slot_AllBattlePropInit drives two handlers: InitBattleInfo reloads the header and
        // OnInitForce refreshes the force label.
        Sig.property.slot_AllBattlePropInit += OnInitForce;                     //进游戏时登录一次战力
        Sig.scene.slot_EnterScene += InitEnterSceneForce;

        // The head-picture manager calls back with a role id; the handler ignores ids other than
        // the local role's.
        Singleton<RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
    }

    public void Destroy()
    {
        // Public teardown that mirrors GetBroadcast; until it runs, the signal handlers keep
        // calling into this panel.
        Sig.scene.slot_RoleDead -= OnRoleDead;
        Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        Sig.property.slot_BattleProp -= OnBattlePropChange;
        Sig.property.slot_AllBattlePropInit -= InitBattleInfo;
        Sig.GameData.slot_LPersistentData_Cleared -= InitBuffIcon;
        Sig.skill.slot_AddBuff -= OnAddBuff;
        Sig.skill.slot_DeleteBuff -= OnDeleteBuff;
        Sig.skill.slot_UpdateBuff -= OnUpdateBuff;
        Sig.property.slot_AttributeChange_UInt64 -= OnAttributeChangeUInt64;
        Sig.property.slot_AllBattlePropInit -= OnInitForce;
        Sig.scene.slot_EnterScene -= InitEnterSceneForce;
        // The singleton may already be gone during shutdown, so its event is only unsubscribed
        // when an instance exists.
        if (Singleton<RoleHeadPicManager>.Instance != null)
            Singleton<RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
    }
    #endregion
    //====================
    //BuffTime
    private void UpdateBuffTime()
    {
        // UpdateBuff may rebuild both lists through UpdateIconPos. Because UpdateIconPos builds
        // them in step, row i in m_buffList shows node i of bufnumList.
        if (m_buffList != null && m_buffList.Count > 0)
        {
            UpdateBuff();
            for (int i = 0; i < bufnumList.Count; i++)
            {
                string tmp = null;
                if (bufnumList[i].m_remainTime > 0)
                {
                    // m_remainTime is in milliseconds. For 90,061,000 ms (90,061 s): DayTime = 25
                    // h / 24 = 1, HTime = 3661 / 3600 = 1, MTime = 1501 % 60 = 1, STime = 1. That
                    // shows the days-and-hours format with 1 and 1.
                    int DayTime = (int)((double)bufnumList[i].m_remainTime / 1000 / 60 / 60) / 24;
                    int HTime = (int)((double)bufnumList[i].m_remainTime / 1000 % (60 * 60 * 24) / 60 / 60);
                    int MTime = (int)((double)bufnumList[i].m_remainTime / 1000 / 60 % 60);
                    int STime = (int)((double)bufnumList[i].m_remainTime / 1000 % 60);
                    if (DayTime > 0)
                    {
                        tmp = string.Format(TextManager.GetText_S(TextDef.buff_1), DayTime, HTime);
                    }
                    else if (HTime > 0)
                    {
                        tmp = string.Format(TextManager.GetText_S(TextDef.buff_2), HTime, MTime);
                    }
                    else if (MTime > 0)
                    {
                        tmp = string.Format(TextManager.GetText_S(TextDef.buff_3), MTime, STime);
                    }
                    else if (STime >= 0)
                    {
                        // A time between 0 and 999 ms gives STime 0, so the label shows 0 seconds
                        // until the node is refreshed or dropped.
                        tmp = string.Format(TextManager.GetText_S(TextDef.buff_4), STime);
                    }
                }
                else if (bufnumList[i].m_remainTime == -1)
                {
                    // A remaining time of -1 marks a permanent buff. Any other value at or below
                    // zero leaves tmp null, which blanks the label.
                    tmp = TextManager.GetText_S(TextDef.buff_eternal);
                }
                // Only the "time" child of each row is updated each second; icon, name and colour
                // are set once in UpdateIconPos.
                if (m_buffList[i] != null)
                {
                    m_buffList[i].transform.FindChild("time").GetComponent<UILabel>().text = tmp;
                }
            }
        }
    }
    //重置剩余时间
    private void UpdateBuff()
    {
        // Keeps each displayed node's timer in sync with the player's buff cache, or counts it
        // down locally when the cache has no matching buff.
        if (getProps != null && null != getProps.character.buffCache)
        {
            // The loop walks backwards because a node can be removed mid-loop.
            for (int i = bufnumList.Count - 1; i >= 0; i--)
            {
                BuffIconNode node = bufnumList[i];
                Buff buff = getProps.character.buffCache.FindBuffByID(node.m_id);
                if (buff != null && node != null)
                {
                    // When the cache has the buff, its remaining and run times overwrite the
                    // node's, which corrects any local drift.
                    node.m_remainTime = buff.m_remainTime;
                    node.m_runTime = buff.m_runTime;
                }
                else
                {
                    // Buffs missing from the cache, such as the synthetic experience node, count
                    // down 1000 ms per one-second tick. Each such node also lowers expBuffEndTime
                    // by one.
                    if (node.m_remainTime > 0)
                    {
                        node.m_remainTime -= 1000;
                        expBuffEndTime -= 1;
                        node.m_runTime++;
                    }
                    else
                    {
                        // UpdateIconPos then clears bufnumList and rebuilds it from m_userInfoAry
                        // and the exp node.
                        bufnumList.Remove(node);
                        UpdateIconPos();
                        continue;
                    }
                }
            }
        }
    }
    //this function need call when  worldlevel  and  level change!
    public void UpdateWorldExp()
    {
        // Call this whenever the world level or the player level changes. It exits before the
        // widgets are cached.
        if (!hasLoaded) return;
        int playerLevel = ItemCheck.GetLevel;
        int level = LPersistentData.worldLevel - playerLevel;
        int worldexp = 0;
        // The bonus row is chosen by how far the player trails the world level. With world level
        // 60, player 50 and minimum 35, row 10 is used; if its exp is 0.5, the label shows 50.
        if (level > 0 && playerLevel >= worldMinLevel)
        {
            Cfgworldlevel_exp tmpAttr = Database.Cfgworldlevel_exp.Get(level);
            if (tmpAttr != null)
            {
                // The multiplier is shown as a whole-number percentage, so the fractional part is
                // truncated.
                worldexp = (int)(tmpAttr.exp * 100);
            }
        }
        // Below worldMinLevel the label is emptied. At or above it, the label shows the percentage
        // (0 when the player is not behind) and the world level.
        m_worldExp.text = playerLevel >= worldMinLevel ? string.Format(TextManager.GetText_S(TextDef.role_WorldExp), worldexp, LPersistentData.worldLevel) : string.Empty;
    }
   
    void OnClick_Role(GameObject go)
    {
        // Opens the player-info attribute page unless the current map is one of the listed
        // restricted types; setting is null when there is no scene.
        Scene scene = WorldState.activeScene;
        Cfgmapsetting setting = scene == null ? null : Cfgmapsetting.Get(scene.mapId);
        if (MapUtil.MapIsArena(setting) || MapUtil.MapIsInCross(setting) || MapUtil.MapIsWedding(setting) || MapUtil.MapIsDate(setting) || MapUtil.MapIsArena(setting) || MapUtil.MapIsRace(setting) || MapUtil.MapIsBattleRoyale(setting))
        {
            return;
        }
        // Opens the Attribute page with the Refining intensify tab selected.
        PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Attribute, RoleIntensify.IntensifyPage.Refining);
    }

    void OnClick_Vip(GameObject go)
    {
        // The VIP panel is blocked on fewer map types than the role button: only arena,
        // cross-server and wedding maps.
        Scene scene = WorldState.activeScene;
        Cfgmapsetting setting = scene == null ? null : Cfgmapsetting.Get(scene.mapId);
        if (MapUtil.MapIsArena(setting) || MapUtil.MapIsInCross(setting) || MapUtil.MapIsWedding(setting))
        {
            return;
        }
        VipPanel.Open();
    }

    #region ///各种状态根据角色属性所产生的相应变化
    //Change blood value
    private void ChangeBlood(int cur,int full, bool relativeValue)
    {
        // A full value of 0 returns early. This avoids division by zero before the max HP is
        // known.
        if (this.getProps == null || 0 == full)
        {
            return;
        }
        float preValue = this.m_bloodChange.value;
        // Example: cur 1500, full 2000 gives 0.75. The ratio is clamped to [-1, 1] and then passed
        // to the blood effect with the relative flag.
        this.m_bloodChange.value = Mathf.Clamp(cur * 1.0f / full, -1.0f, 1.0f);
        this.m_bloodChangeEffect.SetCurValueEffect(this.m_bloodChange.value, relativeValue);
    }
    //Change blue value
    private void ChangeBlue(int currentNum, int fullNum)
    {
        // MathLib.CalculateRatio converts the pair into the bar fraction, so zero handling for
        // fullNum is left to that helper.
        float proportion = MathLib.CalculateRatio(currentNum, fullNum);
        this.m_blueChange.value = proportion;
        
    }
    //Change Exp value
    private void ChangeExp(int currentNum, int fullNum)
    {
        float proportion = MathLib.CalculateRatio(currentNum, fullNum);
         // The label shows raw numbers such as "350/1000", while the bar shows their ratio.
         this.m_expLabel.text = string.Format("{0}/{1}", currentNum, fullNum);
        this.m_curExp.value = proportion;
    }
    //Change level
    private void ChangeLevel(int currentLevel)
    {
        this.m_level.text = currentLevel.ToString();
    }
    //Change Energy            //主界面的勇气值
    private void ChangeEnergy(int currentNum, int fullNum)
    {
        // The courage sprite is optional in the prefab, so a missing one only skips the fill
        // update.
        if (m_energyChange != null)
        {
            float proportion = MathLib.CalculateRatio(currentNum, fullNum);
            this.m_energyChange.fillAmount = proportion;
        }
    }

    //==monthcard
    void UpdateVipIcon()
    {
        // VIP level 0 looks up row -1, which supplies the icon shown to non-VIP players.
        int vipLevel = Singleton<VipManager>.Instance.VipLevel;
        Cfgknighted_level setting = Cfgknighted_level.Get(vipLevel == 0 ? -1 : vipLevel);
        if (setting != null)
        {
            // The sprite is only reassigned and resized when its name changes, which avoids
            // redundant layout work.
            if (m_vipIcon.spriteName != setting.show)
            {
                m_vipIcon.spriteName = setting.show;
                m_vipIcon.MakePixelPerfect();
            }
            // The VIP name label is only written for VIP levels above zero, so a non-VIP keeps
            // whatever text it already has.
            if (vipLevel > 0)
                m_vipName.text = setting.txt;
        }
    }

    #endregion

    //=================================
    //服务器端广播
    //=================
    //更改战斗属性
    //战斗属性：每个属性发生变化都会广播，冒泡用不着的小心咯。。
    void OnBattlePropChange(Character character, AllBattleProp type, float value)
    {
        // Every battle property change is broadcast here, so everything except the local player's
        // own changes returns immediately.
        if (character == null || !character.IsLocalPlayer())
        {
            return;
        }
        //自己的属性变化时
        RolePropertyComponent props = getProps;

        switch (type)
        {
            // The per-second regeneration properties are received but deliberately ignored by this
            // panel.
            case AllBattleProp.Holypowersec:
            case AllBattleProp.Magicpowersec:
            case AllBattleProp.Ragepowersec:
                break;
            // Each max-power case updates the SP maximum only when it matches the player's career,
            // e.g. Maxholypower for a Warrior. The other careers' values are ignored.
            case AllBattleProp.Maxholypower:
                if (null != props && Career.Warrior == (Career)props.GetBaseProp<int>(RolebaseAttribute.Career))
                {
                    m_maxMP = (int)value;
                    int curm = props.GetBaseProp<int>(RolebaseAttribute.Sp);
                    this.ChangeBlue(curm, (int)value);
                }
                break;
            case AllBattleProp.Maxmagicpower:
                if (null != props && Career.Magician == (Career)props.GetBaseProp<int>(RolebaseAttribute.Career))
                {
                    m_maxMP = (int)value;
                    int curm = props.GetBaseProp<int>(RolebaseAttribute.Sp);
                    ChangeBlue(curm, (int)value);
                }
                break;
            case AllBattleProp.Maxragepower:
                if (null != props && Career.SoulReaper == (Career)props.GetBaseProp<int>(RolebaseAttribute.Career))
                {
                    m_maxMP = (int)value;
                    int curm = props.GetBaseProp<int>(RolebaseAttribute.Sp);
                    this.ChangeBlue(curm, (int)value);
                }
                break;
            case AllBattleProp.Maxshadowpower:
                if (null != props && Career.Bravo == (Career)props.GetBaseProp<int>(RolebaseAttribute.Career))
                {
                    m_maxMP = (int)value;
                    int curm = props.GetBaseProp<int>(RolebaseAttribute.Sp);
                    this.ChangeBlue(curm, (int)value);
                }
                break;
            case AllBattleProp.MaxMechanicPower:
                if (null != props && Career.Mechanic == (Career)props.GetBaseProp<int>(RolebaseAttribute.Career))
                {
                    m_maxMP = (int)value;
                    int curm = props.GetBaseProp<int>(RolebaseAttribute.Sp);
                    this.ChangeBlue(curm, (int)value);
                }
                break;
            // m_maxHP is set before InitMaxHpMp runs, so InitMaxHpMp only reloads when m_maxMP is
            // still zero.
            case AllBattleProp.PriProp_HP:
                this.m_maxHP = (int)value;
                if (null != props)
                {
                    this.InitMaxHpMp();
                    // Current HP is rebuilt from the stored percentage. HpPerecnt 75 with m_maxHP
                    // 2000 gives 1500.
                    int hp = (int)((props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) / 100f) * m_maxHP);
                    this.ChangeBlood(hp, m_maxHP, false);
                }
                break;
            default:
                break;
        }
    }
    void OnAttributeChangeInt(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Handles integer base-attribute broadcasts, again only for the local player.
        if (character != null && character.IsLocalPlayer())
        {
            switch (type)
            {
                case RolebaseAttribute.HpPerecnt:
                    this.InitMaxHpMp();
                    // HP arrives as a percentage. value 40 with m_maxHP 5000 gives 2000, and the
                    // relative flag is passed through to the blood effect.
                    int liveHp = (int)((value / 100f) * m_maxHP);
                    ChangeBlood(liveHp, m_maxHP, relativeValue);
                    break;

                case RolebaseAttribute.Sp:
                    InitMaxHpMp();
                    ChangeBlue(value, m_maxMP);
                    break;

                case RolebaseAttribute.Exp:
                    ChangeExp(value, m_maxExp);
                    break;
                case RolebaseAttribute.Level:
                    // A level-up changes the experience cap. It is re-read before the bar is
                    // redrawn, so the ratio uses the new cap.
                    m_maxExp = character.props.GetBaseProp<int>(RolebaseAttribute.MaxExp);
                    // Resets ItemCheck on a level change; UpdateWorldExp below reads
                    // ItemCheck.GetLevel.
                    ItemCheck.UnInitialize();//升级后需要提示供特殊需求,主界面共用1个即可
                    this.ChangeExp(character.props.GetBaseProp<int>(RolebaseAttribute.Exp), m_maxExp);
                    this.ChangeLevel(value);
                    // The world-exp label depends on player level, so it is refreshed on every
                    // level change.
                    this.UpdateWorldExp();
                    break;
                case RolebaseAttribute.CurCourage:          //勇气值在查上显示部分
                    ChangeEnergy(value, m_maxEnergy);
                    break;
                default:
                    break;
            }
        }
    }

    void InitBattleInfo(Character character)
    {
        // The character argument is ignored; the whole header is reloaded from
        // LPersistentData.props.
        Initialize();
    }
    //初始化MP
    void InitMaxHpMp()
    {
        // Refills both maxima from battle properties only while either is still zero; once both
        // are set, they change only through OnBattlePropChange.
        if (m_maxHP == 0 || m_maxMP == 0)
        {
            RolePropertyComponent props = getProps;
            if (null != props)
            {
                //更改最大生命值
                m_maxHP = (int)props.GetBattleProp(AllBattleProp.PriProp_HP);       //最大 HP
                // SP maximum depends on career: holy power for Warrior, magic for Magician, shadow
                // for Bravo, rage for SoulReaper, mechanic for Mechanic. Other careers leave
                // m_maxMP unchanged.
                switch ((Career)props.GetBaseProp<int>(RolebaseAttribute.Career))
                {
                    case Career.Warrior:
                        m_maxMP = (int)props.GetBattleProp(AllBattleProp.Maxholypower);
                        break;
                    case Career.Magician:
                        m_maxMP = (int)props.GetBattleProp(AllBattleProp.Maxmagicpower);
                        break;
                    case Career.Bravo:
                        m_maxMP = (int)props.GetBattleProp(AllBattleProp.Maxshadowpower);
                        break;
                    case Career.SoulReaper:
                        m_maxMP = (int)props.GetBattleProp(AllBattleProp.Maxragepower);
                        break;
                    case Career.Mechanic:
                        m_maxMP = (int)props.GetBattleProp(AllBattleProp.MaxMechanicPower);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    void OnRoleDead(Character character, Character.DeadInfo deadMsg)
    {
        if (character != null && character.IsLocalPlayer())
        {
            // On the local player's death both bars are drained to zero, without waiting for
            // attribute broadcasts.
            ChangeBlood(0, m_maxHP, false);
            ChangeBlue(0, m_maxMP);
        }
    }

    public static float getExpFactor
    {
        get
        {
            // Static access to the live panel through MainPanel, so callers without a reference
            // can read the current experience factor.
            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            RoleAttributePanel roleIntro = mainPanel == null ? null : mainPanel.m_roleAttribute;
            if (null != roleIntro) return roleIntro.expFactor;
            // With no MainPanel or no attribute panel, the factor defaults to 1; an existing panel
            // returns expFactor, which starts at 0.
            return 1;
        }
    }

    /// <summary>
    /// Synthetic node for the experience-rate buff. ChangeExpIcon replaces it, and UpdateIconPos
    /// adds it to the display list.
    /// </summary>
    private BuffIconNode expbuf = new BuffIconNode();
    //主界面buff相关代码
    private List<BuffIconNode> bufnumList = new List<BuffIconNode>();
    /// <summary>
    /// Height of one buff row in UI units. It spaces the instantiated rows and sizes the clip panel
    /// and background. bufnumList above holds the displayed nodes in row order.
    /// </summary>
    private float buffheight = 86;

    void OnAddBuff(Character owner, ulong uid, int id, float during, bool isRotate)
    {
        // Only buffs on the local player (matched by code) are shown. Remaining and run times are
        // read from the player's buff cache, not from the broadcast's duration.
        if (owner.code == LPersistentData.playerCode)
        {
            Buff buff = owner.buffCache.FindBuffByID(id);
            AddBuff(uid, id, (float)buff.m_remainTime, (float)buff.m_runTime, isRotate);
        }
    }

    void OnDeleteBuff(Character owner, ulong uid)
    {
        if (owner.code == LPersistentData.playerCode)
        {
            // Removes the first node with the matching uid and rebuilds the icons. updatebufLabel
            // below runs only when no node matched.
            for (int i = 0; i < this.m_userInfoAry.Count; i++)
            {
                BuffIconNode node = this.m_userInfoAry[i];
                if (node != null && node.m_uid == uid)
                {
                    this.m_userInfoAry.Remove(node);
                    this.UpdateIconPos();
                    return;
                }
            }
        }
        // Hides the buff list and background if the displayed list is empty.
        updatebufLabel();
    }

    void OnUpdateBuff(Character owner, ulong uid, int id, float during, bool isRotate)
    {
        if (owner.code == LPersistentData.playerCode)
        {
            // The old node for this uid is removed before the fresh one is added, so a refreshed
            // buff does not appear twice.
            for (int i = 0; i < this.m_userInfoAry.Count; i++)
            {
                BuffIconNode node = this.m_userInfoAry[i];
                if (node != null && node.m_uid == uid)
                {
                    this.m_userInfoAry.Remove(node);
                    break;
                }
            }

            // The node is added again with fresh cache times even if no old node was found.
            Buff buff = owner.buffCache.FindBuffByID(id);
            AddBuff(uid, id, (float)buff.m_remainTime, (float)buff.m_runTime, isRotate);
        }
    }

    void AddBuff(ulong uid, int id, float during, float runtime, bool isRotate)
    {
        // Buffs whose config marks them as not for display are never added.
        if (Cfgbuff.Get(id).isdisplay == 0)
        {
            return;
        }
        // Only positive ids produce a node; other ids only refresh the panel's visibility.
        if (id > 0)
        {
            BuffIconNode node = new BuffIconNode();
            node.m_uid = uid;
            node.m_id = id;
            node.m_remainTime = during;
            Buff b = LPersistentData.localPlayer.buffCache.FindBuffByID(id);
            node.m_runTime = runtime;
            // Every change to m_userInfoAry is followed by a full UpdateIconPos rebuild, not an
            // incremental update.
            m_userInfoAry.Add(node);
            UpdateIconPos();
        }
        updatebufLabel();
    }
    //更新图像
    void OnPicDownloadHandler(ulong id)
    {
        // Reacts only to the local role's id, because the manager raises this event for every
        // downloaded head picture.
        RolePropertyComponent props = getProps;
        if (null != props && props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == id)
        {
            Texture2D headPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id, true, true);
            if (null != headPic)
            {
                // A downloaded texture replaces the career sprite. Without one, the sprite stays
                // visible and the texture is hidden.
                m_headPicture.gameObject.SetActive(false);
                m_roletexture.gameObject.SetActive(true);
                m_roletexture.mainTexture = headPic;
            }
            else
            {
                m_headPicture.gameObject.SetActive(true);
                m_roletexture.gameObject.SetActive(false);
            }
        }
    }
    void updatebufLabel()
    {
        // Hides the expanded buff list and its background once no buffs remain.
        if (bufnumList.Count <= 0)
        {
            m_buffPanel.gameObject.SetActive(false);
            m_buffBg.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Master list of buff nodes for the local player, filled by AddBuff. UpdateIconPos builds
    /// bufnumList from it.
    /// </summary>
    private List<BuffIconNode> m_userInfoAry = new List<BuffIconNode>();

    Vector3 ibuffpos = new Vector3(-144, 23, 0);
    Vector3 buffpos = new Vector3(-108, 23, 0);
    //更新buff图标位置
    public void UpdateIconPos()
    {
        // Full rebuild: destroys the old row objects, recomputes bufnumList, creates one row per
        // node, then fills the six grid slots and resizes the panel.
        if (m_buffList != null)
        {
            for (int i = 0; i < m_buffList.Count; i++)
            {
                Destroy(m_buffList[i]);
            }
        }
        // Both lists are cleared together so that their indexes stay aligned for UpdateBuffTime.
        m_buffList.Clear();
        bufnumList.Clear();
        // Nodes with a non-positive id are skipped, so only configured buffs get rows.
        for (int i = 0; i < m_userInfoAry.Count; i++)
        {
            BuffIconNode node = m_userInfoAry[i];
            if (node != null)
            {
                if (node.m_id > 0)
                {
                    bufnumList.Add(node);
                }
            }
        }
        //手动加上一个经验BUFF
        if (expBuffEndTime > 0)
        {
            // The experience node is added only while expBuffEndTime is positive and ChangeExpIcon
            // has given it a nonzero id.
            if (!bufnumList.Equals(expbuf) && expbuf.m_id > 0)
            {
                bufnumList.Add(expbuf);
            }
        }
        else
        {
            if (bufnumList.Equals(expbuf))
            {
                bufnumList.Remove(expbuf);
            }
        }
        // Each node gets a fresh copy of the m_buff template, parented under m_buffPanel and
        // activated.
        for (int i = 0; i < bufnumList.Count; i++)
        {
            BuffIconNode node = bufnumList[i];
            Cfgbuff tmp = Cfgbuff.Get(node.m_id);
            Transform obj = NGUITools.AddChild(m_buffPanel.gameObject, m_buff.gameObject).transform;
            obj.gameObject.SetActive(true);
            // Rows are stacked from the bottom. With 3 nodes, i = 0 sits at y -172, i = 1 at -86
            // and i = 2 at 0.
            obj.localPosition = new Vector3(0, -((bufnumList.Count > 0 ? (bufnumList.Count - i - 1) : 0) * buffheight), 0);
            m_buffList.Add(obj.gameObject);
            UISprite bufFront = obj.FindChild("bufficon/buffFront").GetComponent<UISprite>();
            UISprite bufIcon = obj.FindChild("bufficon/buffIcon").GetComponent<UISprite>();
            // Background and front sprites both use the buff's icon, so the tweened fill reveals
            // the same image over itself.
            UIResourPath.SetAllIcon(ResourceType.Skill, bufIcon, tmp.BuffICON.ToString());
            UIResourPath.SetAllIcon(ResourceType.Skill, bufFront, tmp.BuffICON.ToString());
            Buff tempBuffer = null;
            double DurationMax = 0.0f;
            if ((null != LPersistentData.localPlayer)
                && (null != LPersistentData.localPlayer.buffCache))
            {
                tempBuffer = LPersistentData.localPlayer.buffCache.FindBuffByID(node.m_id);
            }
            // Full duration in seconds. BuffDuration [10000, 2000] for a level-3 buff gives (10000
            // + 2000 × 2) / 1000 = 14 s; otherwise only the first entry is used.
            if ((null != tmp) && (tmp.BuffDuration.Length == 2) && (null != tempBuffer))
            {
                DurationMax = (tmp.BuffDuration[0] + (double)tmp.BuffDuration[1] * (tempBuffer.m_level - 1)) / 1000;
            }
            else if (null != tmp)
            {
                DurationMax = tmp.BuffDuration[0] / 1000f;
            }
            // Remaining time in seconds. 7000 ms gives 7 s, which against a 14 s maximum starts
            // the fill at 0.5.
            float CurTime = (float)(node.m_remainTime / 1000);
            // Timed buffs with a known maximum get a draining fill. Permanent or zero-maximum
            // buffs are given the fixed 1 and 1 values instead.
            if (node.m_remainTime > 0 && DurationMax != 0)
            {
                TweenSpriteFillAmount.Begin(bufIcon, CurTime, (float)(CurTime / DurationMax), 0);
            }
            else
            {
                TweenSpriteFillAmount.Begin(bufIcon, CurTime, 1, 1);
            }
            UILabel name = obj.FindChild("name").GetComponent<UILabel>();
            name.text = tmp.BuffName;
            UILabel describe = obj.FindChild("describe").GetComponent<UILabel>();
            describe.text = tmp.BuffDescribe.ToString();
            UILabel time = obj.FindChild("time").GetComponent<UILabel>();
            // BuffType 0 colours the name and timer green; every other type is red.
            if (0 == tmp.BuffType)
            {
                name.color = Color.green;   //gain 
                time.color = Color.green;
            }
            else
            {
                name.color = Color.red;
                time.color = Color.red;
            }
        }
        // The grid has six prebuilt slots named "0" to "5"; only the first six nodes of bufnumList
        // get a slot.
        for (int i = 0; i < 6; i++)     //更新战斗buff信息
        {
            // Slots are found by name, so the prefab must keep the children named by index.
            Transform tmpTransform = m_buffGrid.transform.FindChild(i.ToString());
            if (null != bufnumList && bufnumList.Count >= i + 1)
            {
                BuffIconNode node = bufnumList[i];
                Cfgbuff tmp = Cfgbuff.Get(node.m_id);
                tmpTransform.localScale = Vector3.one;
                UISprite bufFront = tmpTransform.FindChild("Icon").GetComponent<UISprite>();
                UISprite bufIcon = tmpTransform.FindChild("BG").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Skill, bufIcon, tmp.BuffICON.ToString());
                UIResourPath.SetAllIcon(ResourceType.Skill, bufFront, tmp.BuffICON.ToString());
                Buff tempBuffer = null;
                double DurationMax = 0.0f;
                if ((null != LPersistentData.localPlayer)
                    && (null != LPersistentData.localPlayer.buffCache))
                {
                    tempBuffer = LPersistentData.localPlayer.buffCache.FindBuffByID(node.m_id);
                }
                if ((null != tmp) && (tmp.BuffDuration.Length == 2) && (null != tempBuffer))
                {
                    // Like the list above, this checks that BuffDuration has two entries
                    // before reading index 1.
                    DurationMax = (tmp.BuffDuration[0] + (double)tmp.BuffDuration[1] * (tempBuffer.m_level - 1)) / 1000;
                }
                else if (null != tmp)
                {
                    DurationMax = tmp.BuffDuration[0] / 1000f;
                }
                float CurTime = (float)(node.m_remainTime / 1000);
                if (node.m_remainTime > 0 && DurationMax != 0)
                {
                    TweenSpriteFillAmount.Begin(bufFront, CurTime, (float)(CurTime / DurationMax), 0);
                }
                else
                {
                    TweenSpriteFillAmount.Begin(bufFront, CurTime, 1, 1);
                }
            }
            else
            {
                // Unused slots are hidden by scaling to zero rather than deactivating, so they
                // keep their click listeners.
                tmpTransform.localScale = Vector3.zero;
            }
        }
        updatebufLabel();
        if (bufnumList.Count <= 4)
        {
            UIPanel panel = m_buffPanel.GetComponent<UIPanel>();
            if (panel != null)
            {
                // Resizing happens only for up to four rows. With 3 rows the panel is centred at y
                // -86 and is 258 tall, and the background is 20 + 258 = 278.
                panel.SetRect(0, -((bufnumList.Count > 0 ? (bufnumList.Count - 1) : 0) * buffheight / 2), 360, (bufnumList.Count * buffheight));
                m_buffBg.height = 20 + bufnumList.Count * (int)buffheight;
            }
        }
        // An empty list closes the expanded view, in case it was open when the last buff ended.
        if (bufnumList == null || bufnumList.Count == 0)
        {
            CloseBufShowPanel();
        }
    }
    /// <summary>
    /// Rebuilds the experience node from expFactor and expBuffEndTime. Factors 150, 200 and 300 map
    /// to buff ids 60002, 60003 and 60004.
    /// </summary>
    public void ChangeExpIcon()
    {
        if (expBuffEndTime > 0)
        {
            this.expbuf = new BuffIconNode();
            // Any other factor leaves the new node's id at 0, so UpdateIconPos does not show it.
            if (expFactor == 150)
            {
                this.expbuf.m_id = 60002;
                // expBuffEndTime is in seconds while node times are in milliseconds. 120 s becomes
                // 120000 ms.
                this.expbuf.m_remainTime = expBuffEndTime * 1000;
                this.expbuf.m_runTime = this.expBuffEndTime;
            }
            else if (expFactor == 200)
            {
                this.expbuf.m_id = 60003;
                this.expbuf.m_remainTime = expBuffEndTime * 1000;
                this.expbuf.m_runTime = this.expBuffEndTime;
            }
            else if (expFactor == 300)
            {
                this.expbuf.m_id = 60004;
                this.expbuf.m_remainTime = expBuffEndTime * 1000;
                this.expbuf.m_runTime = this.expBuffEndTime;
            }
        }
        // The rebuild also runs when expBuffEndTime is not positive, so the list is refreshed
        // either way.
        this.UpdateIconPos();
    }
    /// <summary>
    /// Remaining experience-buff time in seconds, set by other code and counted down in UpdateBuff.
    /// </summary>
    public float expBuffEndTime = 0;
    /// <summary>
    /// Experience rate as a percentage-like value (150, 200 or 300 select an icon); read through
    /// getExpFactor.
    /// </summary>
    public float expFactor = 0;
    void InitBuffIcon()
    {
        // Also runs when LPersistentData is cleared on a scene change. It empties the list and
        // redraws before reloading from the new player's cache.
        m_userInfoAry.Clear();
        UpdateIconPos();
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer mainuser = scene.GetLocalPlayer();
            if (mainuser != null && mainuser.buffCache != null && mainuser.buffCache.BuffAry != null)
            {
                System.Collections.Generic.List<Buff> BuffAry = mainuser.buffCache.BuffAry;
                // Walks the cache backwards, so buffs enter m_userInfoAry in reverse cache order.
                for (int i = BuffAry.Count - 1; i >= 0; i--)
                {
                    Buff e = BuffAry[i];
                    // Only buffs with a positive icon id are added.
                    if (e.m_icon > 0)  //需要在主界面显示的buff状态需要根据icon名称和uid判断
                    {
                        AddBuff(e.m_uid, e.m_id, (float)e.m_remainTime, (float)e.m_runTime, true);
                    }
                }
            }
        }
    }
    #region 镖车相关功能
    //巡逻镖车时修改角色按钮逻辑
    public void ReSetOnClickFunc(UIEventListener.VoidDelegate func = null)
    {
        // Clearing onClick first removes every handler, including OnClick_Role, before the
        // replacement is attached. Passing null restores the default.
        UIEventListener.Get(m_roleButton).onClick = null;
        if (func != null)
        {
            UIEventListener.Get(m_roleButton).onClick += func;
        }
        else
        {
            UIEventListener.Get(m_roleButton).onClick += OnClick_Role;
        }
    }
    #endregion
    #region 战场模式相关功能
    private Transform playermode_button;
    private UILabel playermodeLabel;
    private UISprite playermodeSpr;
    private TweenWidth playerModeChange;

    PKFlag lpPKFlag
    {
        get
        {
            return EntityHelps.GetLocalPlayerPKMode();
        }
    }

    /// <summary>
    /// Static, so the timer is created once and shared by every instance of this panel.
    /// </summary>
    static Common.CommonHelper.Clocks m_playermode_button_timer = null;
    void InitPKModeUI()
    {
        if (m_playermode_button_timer == null)
        {
            m_playermode_button_timer = new Common.CommonHelper.Clocks(1, false);
            m_playermode_button_timer.SetAlarm();//正常刷新模式按钮
        }
        playermode_button = rootTransform.FindChild("SwitchNode/playermode_button");
        if (playermode_button != null)
        {
            // Assignment, not +=, so calling InitPKModeUI again replaces the handler instead of
            // stacking it.
            UIEventListener.Get(playermode_button.gameObject).onClick = (go) =>
            {
                OnClick_ChangePKMode(null);
            };
        }
        playermodeLabel = UIHelps.GetComponentInChild<UILabel>(rootTransform, "SwitchNode/playermode_button/mode_label");
        playermodeSpr = playermode_button.GetComponent<UISprite>();
        playerModeChange = rootTransform.FindChild("SwitchNode/ModeChange").GetComponent<TweenWidth>();
        // Runs when the menu tween ends. It only acts after a reverse play, hiding the menu and
        // showing the power-up button again.
        EventDelegate.Add(playerModeChange.onFinished, () =>
        {
            if (!(playerModeChange.direction == AnimationOrTween.Direction.Reverse)) return;

            playerModeChange.gameObject.SetActive(false);

            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (mainPanel != null)
            {
                mainPanel.ShowPowerUpBtn(true);
            }
        });
        GameObject item_1 = rootTransform.FindChild("SwitchNode/ModeChange/mode_button_1").gameObject;
        // Each menu button stores its PKFlag in the listener's parameter, which OnClick_ChangeMode
        // casts back.
        UIEventListener.Get(item_1).parameter = PKFlag.PeaceMode;
        UIEventListener.Get(item_1).onClick = OnClick_ChangeMode;
        GameObject item_2 = rootTransform.FindChild("SwitchNode/ModeChange/mode_button_2").gameObject;
        UIEventListener.Get(item_2).parameter = PKFlag.TeamMode;
        UIEventListener.Get(item_2).onClick = OnClick_ChangeMode;
        GameObject item_3 = rootTransform.FindChild("SwitchNode/ModeChange/mode_button_3").gameObject;
        UIEventListener.Get(item_3).parameter = PKFlag.GuildMode;
        UIEventListener.Get(item_3).onClick = OnClick_ChangeMode;

        // Shows the current PK mode right away instead of waiting for a mode change.
        AdjustPKModeUIByFlag(EntityHelps.GetLocalPlayerPKMode());
    }

    void OnClick_ChangeMode(GameObject go)
    {
        // The cast relies on the parameter set in InitPKModeUI; a button without one would fail
        // here.
        PKFlag tagFlag = (PKFlag)UIEventListener.Get(go).parameter;
        RequestTargetPKMode(tagFlag);
        // Since the menu is open when a mode is picked, this call plays it in reverse to close it.
        // The label is not changed here.
        OnClick_ChangePKMode(null, true);
    }

    public void AdjustPKModeUIByFlag(PKFlag flag)
    {
        if (playermodeLabel != null)
        {
            // Flags other than the three handled below keep the default description and an empty
            // icon name.
            string desc = TextManager.GetText_S(TextDef.skill_defaultMode);
            string icon = "";
            switch (flag)
            {
                case PKFlag.PeaceMode:
                    desc = TextManager.GetText_S(TextDef.skill_peaceMode);
                    icon = "RoleState_2";
                    break;
                case PKFlag.GuildMode:
                    desc = TextManager.GetText_S(TextDef.C_5);
                    icon = "RoleState_3";
                    break;
                case PKFlag.TeamMode:
                    desc = TextManager.GetText_S(TextDef.skill_sSlaughteMode);
                    icon = "RoleState_1";
                    break;
                default:
                    break;
            }
            // Both label and sprite are written together. The null check covers only the label, so
            // playermodeSpr is assumed set.
            playermodeLabel.text = desc;
            playermodeSpr.spriteName = icon;
        }
    }
    void RequestTargetPKMode(PKFlag tagFlag)
    {
        // The request goes to the server logic; the button text changes only when
        // AdjustPKModeUIByFlag is called with the new flag.
        Singleton<CharacterAttributePLogic>.Instance.RequestChangePKMode(tagFlag);
    }
    //================= 切换PK模式
    public void OnClick_ChangePKMode(GameObject go = null, bool otherClose = true)
    {
        // Safe to call before InitPKModeUI has run; it does nothing without the tween.
        if (playerModeChange == null)
        {
            return;
        }
        // With otherClose true, a click toggles the menu; with false, it always closes.
        if (otherClose)
        {
            if (playerModeChange.gameObject.activeSelf)   // 模式选择图标 此时点击 收起菜单按钮
            {
                playerModeChange.PlayReverse();
                return;
            }
            // The object is activated before playing forward, and the power-up button is hidden
            // while the menu is open.
            playerModeChange.gameObject.SetActive(true);
            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (mainPanel != null)
            {
                mainPanel.ShowPowerUpBtn(false);    // 关闭 升级 开关
            }
            playerModeChange.PlayForward();
        }
        else
        {
            // Reverse play ends in the onFinished handler, which deactivates the menu.
            playerModeChange.PlayReverse();
        }
    }

    #endregion

    /// <summary>
    /// Display record for one buff row: uid and config id identify it, and both times are kept in
    /// milliseconds and refreshed from the player's buff cache or counted down in UpdateBuff.
    /// </summary>
    private class BuffIconNode
    {
        public ulong m_uid;
        public int m_id;
        public double m_remainTime;
        public double m_runTime;
    }
}
