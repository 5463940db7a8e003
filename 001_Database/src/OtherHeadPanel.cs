/*
 * Shows a head panel for the currently selected other character (monster, boss, NPC, player, pet
 * or collectible): its name, level, a health bar that can be split into several coloured bars, a
 * portrait and a list of buffs. Setup is deferred: OnUIResLoaded schedules DelayInit four seconds
 * later, and DelayInit finds the child widgets and subscribes to game signals; the first SetRole
 * with a target forces DelayInit earlier if it has not run yet. SetRole stores the target,
 * ChangeRole reads its config and properties to pick boss or normal styling, and SetHeadMes fills
 * the widgets. Signal handlers then filter by the stored character or code to update health,
 * level, name and buffs, or to hide the panel on death, disappearance or a map change. Buff state
 * lives in m_userInfoAry; UpdateIconPos rebuilds the rows and the six-slot grid from it, OnUpdate
 * refreshes remaining times once per second, and Destroy removes the subscriptions and the pending
 * init timeout.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Common;

/// <summary>
/// Widgets exist only after DelayInit runs. ChangeBlood, SetBlood and UpdateIconPos assume they are
/// found, which holds because every path that sets m_character passes through
/// ResetComponentPosition.
/// </summary>
public class OtherHeadPanel : UIScene {

    private Transform m_offset;
    private UITexture m_bossShow;
    private UILabel m_name;
    private UILabel m_level;
    private UIArrayTexture m_bloodNum;
    private UIProgressBar m_bloodChangeBar;
    private UISprite m_bloodChange;
    private UISprite m_bloodEffectSprite;
    private UISprite m_bloodChangeBG;
    private HeadBloodEff m_bloodEffect;
    private GameObject m_headPic;
    private UISprite m_headsprite;
    private UITexture m_roleTexture;
    private UISprite m_headbg;
    private UISprite m_Bloodbg;
    private UISprite m_blueChange;
    private UISprite m_blueEffect;
     
    /// <summary>
    /// Current target. Only SetRole with a non-null character sets it, and nothing clears it, so
    /// hiding the panel leaves it stored and its signals keep updating the labels.
    /// </summary>
    private PelnoTra.Character m_character;
    /// <summary>
    /// Entity code of the target, compared in OnDisapear; a value of zero never matches.
    /// </summary>
    private ulong m_code;
    /// <summary>
    /// Number of stacked health bars, taken from the monster's multiblood config. It is 0 for every
    /// non-monster and for a monster without config, and ChangeBlood then treats the health as a
    /// single bar.
    /// </summary>
    private int m_bloodCount=0;
    /// <summary>
    /// Role ID whose portrait is wanted; 0 means none, so OnPicDownloadHandler ignores every
    /// download.
    /// </summary>
    private ulong m_roleId = 0;

    private float m_bloodValue;
    /// <summary>
    /// Set by a DamageHp attribute change and consumed by the next ChangeBlood call, which dims the
    /// bar briefly.
    /// </summary>
    private bool m_isDamage;
    
    private Transform m_buffPanel;
    private UISprite m_buffBg;
    private UIGrid m_buffGrid;  
    private GameObject m_buff;

    /// <summary>
    /// Row objects instantiated into the buff panel. They are index-aligned with bufnumList so
    /// UpdateBuffTime can pair row i with node i. Created in DelayInit, so the list is null before
    /// that.
    /// </summary>
    private List<GameObject> m_buffList;
     
    private OtherHeadPanel.BuffIconNode expbuf = new OtherHeadPanel.BuffIconNode();

    /// <summary>
    /// Nodes from m_userInfoAry with a positive id, refilled by UpdateIconPos in the same order as
    /// m_userInfoAry.
    /// </summary>
    private List<OtherHeadPanel.BuffIconNode> bufnumList = new List<OtherHeadPanel.BuffIconNode>();
    /// <summary>
    /// Vertical spacing of each buff row; it also sizes the panel clip rect and the background.
    /// </summary>
    private float buffheight = 86;
    private Color invisible = new Color(255, 255, 255, 0);
    /// <summary>
    /// Colour indices for the multi-bar sprites. DelayInit replaces them with the blood_colour
    /// config when present, and SetBlood cycles through them for targets with more than one bar.
    /// </summary>
    private int[] bloodColor =new int[0];
    private Color m_bloodcolorSingle = new Color(255, 255, 255); 
    /// <summary>
    /// Boss and non-boss sprite names and pixel sizes, chosen by ResetComponentPosition according
    /// to curRole.
    /// </summary>
    private string boss_headBg_Spr = "HeadBg_WorldBos";
    private string boss_bloodBg_Spr = "BloodBg_WroldBos";
    Vector2 boss_bloodBg_Vec = new Vector2(370f,38f);
    private string boss_blood_Spr = "HP_Boss_1";
    Vector2 boss_blood_Vec = new Vector2(340f, 15f);
    
    private string unBoss_headBg_Spr = "HeadBg_Player";
    private string unBoss_bloodBg_Spr = "BloodBg_Player";
    Vector2 unBoss_bloodBg_Vec = new Vector2(200f, 17f);
    private string unBoss_blood_Spr = "HP_Monster_1";
    Vector2 unBoss_blood_Vec = new Vector2(196f, 15f);

    /// <summary>
    /// Sprite used by SetBlood in the single-bar case, set by ResetComponentPosition.
    /// </summary>
    private string m_blood_SprName = "";
         
    /// <summary>
    /// Buffs shown for the target, in display order. Each node is matched by uid when it is removed
    /// and by id when it is looked up in the buff cache.
    /// </summary>
    private List<BuffIconNode> m_userInfoAry = new List<BuffIconNode>();

    public  PelnoTra.Character M_Character
    {
        get
        {
            return m_character;
        }
    }
     
    /// <summary>
    /// Local position while visible. SetHeadActive hides the panel by moving it to offsetPosition,
    /// far off-screen, instead of deactivating it.
    /// </summary>
    static Vector3 originPosition = new Vector3(388, -128, 0f);

    static Vector3 offsetPosition = new Vector3(10000f, 10000f, 0f);

    protected override void OnUIResLoaded()
    {
        // Widget lookup waits four seconds. The handle is kept so that Destroy or an early
        // ResetComponentPosition can cancel it.
        m_timeindex = TimerUtil.SetTimeOut(4f, DelayInit);
    }

    private void DelayInit()
    {
        // The timeout can still fire after the scene has closed; setup is skipped in that case.
        if (hasClosed) return;
        int[] getbloodColor = Database.Cfgglobalsetup.GetIntArray("blood_colour");
        if (getbloodColor != null)
        {
            bloodColor = getbloodColor;
        }
        m_offset = this.rootTransform;
        m_name = m_offset.FindChild("Name").GetComponent<UILabel>();
        m_level = m_offset.FindChild("Level").GetComponent<UILabel>();
        m_headPic = m_offset.FindChild("Head").gameObject;
        m_headsprite = m_offset.FindChild("Head/Sprite").GetComponent<UISprite>();
        m_headbg = m_offset.FindChild("BG").GetComponent<UISprite>();
        m_Bloodbg = m_offset.FindChild("BG/BloodBg").GetComponent<UISprite>();
        m_roleTexture = m_offset.FindChild("HeadTexture").GetComponent<UITexture>();

        // Needs m_offset, which is assigned just above.
        InitBossShow(); 

        // 血量
        m_bloodChangeBar = m_offset.FindChild("BloodChange/Change").GetComponent<UIProgressBar>();      // 血
        m_bloodChange = m_offset.FindChild("BloodChange/Change").GetComponent<UISprite>();
        m_bloodEffectSprite = m_offset.FindChild("BloodChange/Effect").GetComponent<UISprite>();        // 扣血效果
        m_bloodChangeBG = m_offset.FindChild("BloodChange/ChangeBG").GetComponent<UISprite>();
        m_bloodNum = m_offset.FindChild("BloodChange/Num").GetComponent<UIArrayTexture>();
        m_bloodEffect = Common.UnityUtils.RequireComponent<HeadBloodEff>(m_offset.FindChild("BloodChange/Effect").gameObject);

        m_blueChange = m_offset.FindChild("BlueChange/Change").GetComponent<UISprite>();
        m_blueEffect = m_offset.FindChild("BlueChange/Effect").GetComponent<UISprite>();

        // Signal subscriptions start only after the widgets they update have been found.
        GetBroadcast();

        // 点击人物头像点开人物信息界面
        UIEventListener.Get(m_headPic).onClick = delegate(GameObject _go)
        {
            // Only remote players open the info window. Battle-royale maps show a prompt instead,
            // and maps that MapIsInCross, MapIsWedding or MapIsArena accept ignore the click; map
            // is null when no scene is active.
            if (m_character != null && m_character is PelnoTra.RemotePlayer)
            {
                var scene = WorldState.activeScene;
                Database.Cfgmapsetting map = (scene != null ? Database.Cfgmapsetting.Get(scene.mapId) : null);
                if (Database.MapUtil.MapIsBattleRoyale(map))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.otherserver_strings_1), null);
                    return;
                }
                if (Database.MapUtil.MapIsInCross(map))
                {
                    return;
                }
                if (Database.MapUtil.MapIsWedding(map))
                {
                    return;
                }
                if (Database.MapUtil.MapIsArena(map))
                {
                    return;
                }
                
                Singleton<SinglePanelMgr>.Instance.RoleLookInfo(_go, (m_character as PelnoTra.RemotePlayer));
            }
        };

        // 状态
        m_buffPanel = m_offset.FindChild("buff/buffpanel");
        m_buffBg = m_offset.FindChild("buff/BuffBg").GetComponent<UISprite>();
        m_buffGrid = m_offset.FindChild("buff/Grid").GetComponent<UIGrid>();
        m_buff = m_offset.FindChild("buff/Buff").gameObject;
        // Each child of the grid toggles the detailed buff list when clicked.
        for (var i = 0; i < m_buffGrid.transform.childCount; i++)
        {
            UIEventListener.Get(m_buffGrid.transform.GetChild(i).gameObject).onClick += BufNumOnClick;
        }
        m_buffList = new List<GameObject>();
    }


    /// <summary>
    /// Hides the panel and its background if both are shown. Otherwise it shows both and rebuilds
    /// the rows so they match the current buffs.
    /// </summary>
    private void BufNumOnClick(GameObject obj)
    {
        if (m_buffPanel.gameObject.activeSelf && m_buffBg.gameObject.activeSelf)
        {
            m_buffPanel.gameObject.SetActive(false);
            m_buffBg.gameObject.SetActive(false);
        }
        else
        {
            m_buffPanel.gameObject.SetActive(true);
            m_buffBg.gameObject.SetActive(true);
            UpdateIconPos();
        }
    }

    /// <summary>
    /// The null checks let this run before DelayInit. UpdateIconPos also calls it when no buff
    /// remains.
    /// </summary>
    public void CloseBufShowPanel()
    {
        if (m_buffPanel != null && m_buffBg != null && m_buffPanel.gameObject.activeSelf && m_buffBg.gameObject.activeSelf)
        {
            m_buffPanel.gameObject.SetActive(false);
            m_buffBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes times from the buff cache first, then writes each row's time label. Only the
    /// largest non-zero unit and the unit below it are shown.
    /// </summary>
    private void UpdateBuffTime()
    {
        UpdateBuff();
        if (m_buffList != null && m_buffList.Count > 0)
        {
            // Indexing m_buffList by i relies on UpdateIconPos building both lists together in the
            // same order.
            for (int i = 0; i < bufnumList.Count; i++)
            {
                //遍历增益，更新增益时间
                string strTime = null;
                // m_remainTime is in milliseconds. For 90061000 ms, day = 25 / 24 = 1, hour = 3661
                // s / 3600 = 1, and minute and second are each 1, so the day format receives day 1
                // and hour 1. A value of zero or any negative other than -1 leaves strTime null,
                // and that null is written to the label.
                if (bufnumList[i].m_remainTime > 0)
                {
                    var day = ((int)(bufnumList[i].m_remainTime / 1000 / 60 / 60)) / 24;
                    var hour = (int)(bufnumList[i].m_remainTime / 1000 % 86400 / 60 / 60);
                    var minute = (int)(bufnumList[i].m_remainTime / 1000 / 60 % 60);
                    var second = (int)(bufnumList[i].m_remainTime / 1000 % 60);
                    if (day > 0)
                    {
                        strTime = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.buff_1), day, hour);
                    }
                    else if (hour > 0)
                    {
                        strTime = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.buff_2), hour, minute);
                    }
                    else if (minute > 0)
                    {
                        strTime = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.buff_3), minute, second);
                    }
                    else if (second >= 0)
                    {
                        strTime = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.buff_4), second);
                    }
                }
                else if (bufnumList[i].m_remainTime == -1)
                {
                    //无限时间更新
                    strTime = Locale.TextManager.GetText_S(Locale.TextDef.buff_eternal);
                }
                if (m_buffList[i] != null)
                {
                    //更新剩余时间
                    m_buffList[i].transform.FindChild("time").GetComponent<UILabel>().text = strTime;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while hasLoaded is false; after that it refreshes buff times at most once per
    /// waitTime of game time.
    /// </summary>
    public override void OnUpdate()
    {
        if (!hasLoaded)
            return;
        if (Time.time - curTime > waitTime)
        {
            curTime = Time.time;
            //更新增益时间
            UpdateBuffTime();
        }
    }

    protected override void OnStart()
    {

    }

    private const float waitTime = 1f;
    /// <summary>
    /// Time.time of the last refresh. Starting at 0, the first refresh happens once game time
    /// passes one second.
    /// </summary>
    private float curTime = 0;

    /// <summary>
    /// Kind of the current target as chosen by ChangeRole. Boss switches every bar size and sprite;
    /// players and monsters of type 4 or 6 carry a career value cast to TargetDefine.
    /// </summary>
    private TargetDefine curRole = TargetDefine.Undefine;

    /// <summary>
    /// Every subscription here has a matching removal in Destroy, so keep the two lists in step
    /// when adding a signal.
    /// </summary>
    void GetBroadcast()
    {
        // 填写界面需要的属性
        Game.Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;
        Game.Sig.property.slot_AttributeChange_str += OnAttributeChangeStr;
        Game.Sig.scene.slot_RoleDead += OnRoleDead;
        Game.Sig.scene.slot_EnterScene += SceneChanged;
        Game.Sig.scene.slot_ChangeMap += OnChangeMap;
        Game.Sig.scene.slot_Disapear += OnDisapear;

        Game.Sig.skill.slot_AddBuff += OnAddBuff;
        Game.Sig.skill.slot_DeleteBuff += OnDeleteBuff;
        Game.Sig.skill.slot_UpdateBuff += OnUpdateBuff;
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
    }

    /// <summary>
    /// Removes each handler added in GetBroadcast and cancels the pending DelayInit timeout. The
    /// portrait manager is null-checked before its handler is removed.
    /// </summary>
    public void Destroy()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        Game.Sig.property.slot_AttributeChange_str -= OnAttributeChangeStr;
        Game.Sig.scene.slot_RoleDead -= OnRoleDead;
        Game.Sig.scene.slot_EnterScene -= SceneChanged;
        Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
        Game.Sig.scene.slot_Disapear -= OnDisapear;

        Game.Sig.skill.slot_AddBuff -= OnAddBuff;
        Game.Sig.skill.slot_DeleteBuff -= OnDeleteBuff;
        Game.Sig.skill.slot_UpdateBuff -= OnUpdateBuff;
        if (Singleton<Friends.RoleHeadPicManager>.Instance != null) Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;

        TimerUtil.RemoveTimeOut(m_timeindex);
    }

    /// <summary>
    /// A non-null character shows the panel, stores the character and its code, redraws the head
    /// and rebuilds the buffs. Null only hides the panel and keeps the previous target stored.
    /// </summary>
    public void SetRole(PelnoTra.Character character)
    {
        if (character != null)
        {
           
            SetHeadActive(true);
            m_character = character;
            m_code = character.code;
            ChangeRole(m_character);
            InitBuffIcon(m_character);

        }
        else
        {
            SetHeadActive(false);
        } 
    }

    private void ChangeRole(PelnoTra.Character character)
    {
        if (character == null)
        {
            return;
        }
        // Defaults used when a branch finds no data: an empty name, level 1 and a full bar at 100
        // percent.
        var name = "";
        int level = 1;
        int performancehppercent = 100;
        // Reset here so a previous boss's bar count never carries over to the next target, nor a
        // previous player's portrait download.
        m_bloodCount = 0;
        m_roleId = 0;

        curRole = TargetDefine.Undefine;

        if (m_headsprite != null)
        {
            m_headsprite.gameObject.SetActive(true);
        }
        if (m_roleTexture != null)
        {
            m_roleTexture.gameObject.SetActive(false);
        }
        
        // Monster types 1 and 7 get boss styling, types 4 and 6 take their career as the target
        // kind, and all others stay Monster.
        if (character is PelnoTra.Monster && character != null)
        {
            curRole = TargetDefine.Monster;
            Database.Cfgmonster monsterCfg = Database.Cfgmonster.GetFromDict((int)character.props.id);
            
            if (monsterCfg != null)
            {
                m_bloodCount = monsterCfg.multiblood;

                if (monsterCfg.MonsterType == 1 || monsterCfg.MonsterType == 7)
                    curRole = TargetDefine.Boss;
                else if (monsterCfg.MonsterType == 4 || monsterCfg.MonsterType == 6)
                    curRole = (TargetDefine)monsterCfg.career;
            }

            if (character.props != null)
            {
                performancehppercent = character.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
                level = character.props.GetBaseProp<int>(RolebaseAttribute.Level);
                name = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
            }
        }
        else if (character is PelnoTra.Npc)
        {
            // NPCs keep performancehppercent at 100, so their bar stays full. Name and level are
            // filled only when the NPC config exists.
            Database.Cfgnpc npccfg = Database.Cfgnpc.Get((int)character.props.id);

            if (npccfg != null)
            {
                name = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
                level = npccfg.npc_level;
            }

            curRole = TargetDefine.Npc;
        }
        else if (character is PelnoTra.Player)
        {
            if (character != null && character.props != null)
            {
                performancehppercent = character.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer); 
                name = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
                int careerID = character.props.GetBaseProp<int>(RolebaseAttribute.Career);
                level = character.props.GetBaseProp<int>(RolebaseAttribute.Level);
                curRole = (TargetDefine)careerID;
                // Called before m_roleId is updated, while it is still zero, so it changes nothing.
                // SetHeadMes calls it again once the ID is set.
                OnPicDownloadHandler(character.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
                m_roleId = character.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            }
        }
        else if (character is PelnoTra.Pet)
        {
            if (character != null && character.props != null)
            {
                performancehppercent = character.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
                Database.Cfgpet petCfg = Database.Cfgpet.Get((int)character.props.id);
                // Pets show their config name, or XXX when there is none. Level is read only when
                // the host and its props exist; otherwise it stays 1.
                name = petCfg == null ? "XXX" : petCfg.PetName;
                PelnoTra.Pet pet = character as PelnoTra.Pet;
                if (pet != null)
                {
                    PelnoTra.Character hostEntity = pet.hostEntity;
                    if (hostEntity != null && hostEntity.props != null)
                    {
                        level = pet.props.GetBaseProp<int>(RolebaseAttribute.Level);
                    }
                }
                curRole = TargetDefine.Pet;
            }
           
        }
        else if(character is PelnoTra.Collection)
        {
            // Collections take their name from the object config by id and are shown as
            // TargetDefine.Atcion.
            name = Database.Cfgobject.Get(((PelroTo.Entity)character as PelnoTra.Collection).id).name;
            level = character.props.GetBaseProp<int>(RolebaseAttribute.Level);
            curRole = TargetDefine.Atcion;
        }
        // Must run before SetHeadMes: SetBlood inside it reads m_blood_SprName, which is chosen
        // here, and this call also forces DelayInit if it has not run yet.
        ResetComponentPosition();
        SetHeadMes(name, level, performancehppercent, curRole, character);
        

    }

    /// <summary>
    /// Called by the portrait manager whenever a download finishes, and directly by ChangeRole and
    /// SetHeadMes. It acts only for the current player's role ID: it shows the texture in place of
    /// the sprite when GetRoleHeadPic returns one, and falls back to the sprite otherwise.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        if (m_roleId != 0 && id == m_roleId)
        {
            Texture2D texture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(id, true, true);
            if (texture != null)
            {
                m_headsprite.gameObject.SetActive(false);
                m_roleTexture.gameObject.SetActive(true);
                m_roleTexture.mainTexture = texture;
            }
            else
            {
                m_headsprite.gameObject.SetActive(true);
                m_roleTexture.gameObject.SetActive(false);
            }
        }
    }

    private void ResetComponentPosition()
    {
        // Covers a target being set before the 4-second delayed init has run; its pending timeout
        // is cancelled so DelayInit runs only once.
        if (m_headbg == null)
        {
            TimerUtil.RemoveTimeOut(m_timeindex);
            DelayInit();
        }

        // Boss targets get the 370x38 background and 340x15 bar; all others get 200x17 and 196x15.
        // The bar background and effect sprite are shown only for bosses here, though SetBlood can
        // show them again for multi-bar targets.
        m_headbg.spriteName = curRole == TargetDefine.Boss ? boss_headBg_Spr : unBoss_headBg_Spr;

        m_Bloodbg.spriteName = curRole == TargetDefine.Boss ? boss_bloodBg_Spr : unBoss_bloodBg_Spr;
        m_Bloodbg.width = (int)(curRole == TargetDefine.Boss ? boss_bloodBg_Vec.x : unBoss_bloodBg_Vec.x);
        m_Bloodbg.height = (int)(curRole == TargetDefine.Boss ? boss_bloodBg_Vec.y : unBoss_bloodBg_Vec.y);
        
        m_bloodChange.spriteName = curRole == TargetDefine.Boss ? boss_blood_Spr : unBoss_blood_Spr;
        m_bloodChange.width = (int)(curRole == TargetDefine.Boss ? boss_blood_Vec.x : unBoss_blood_Vec.x);
        m_bloodChange.height = (int)(curRole == TargetDefine.Boss ? boss_blood_Vec.y : unBoss_blood_Vec.y);

        m_bloodChangeBG.width = (int)(curRole == TargetDefine.Boss ? boss_blood_Vec.x : unBoss_blood_Vec.x);
        m_bloodChangeBG.height = (int)(curRole == TargetDefine.Boss ? boss_blood_Vec.y : unBoss_blood_Vec.y);
        m_bloodChangeBG.gameObject.SetActive(curRole == TargetDefine.Boss);
                
        m_bloodEffectSprite.width = (int)(curRole == TargetDefine.Boss ? boss_blood_Vec.x : unBoss_blood_Vec.x);
        m_bloodEffectSprite.height = (int)(curRole == TargetDefine.Boss ? boss_blood_Vec.y : unBoss_blood_Vec.y);
        m_bloodEffectSprite.gameObject.SetActive(curRole == TargetDefine.Boss);

        m_blood_SprName = curRole == TargetDefine.Boss ? "HP_Boss_1" : "HP_Monster_1";
    }

    /// <summary>
    /// Hides the panel only if the scene is in a loading state at the moment the enter signal
    /// arrives.
    /// </summary>
    void SceneChanged(int mapid)
    {
        var curState = GameSceneManager.curScene.GetCurrentState();
        if (curState is SceneLoadingState || curState is SameResSceneLoadingState)
        { 
            SetHeadActive(false); 
        }
    }

    private void OnChangeMap(Database.Cfgmapsetting map)
    {
        // Ignored before resources are loaded or after the scene has closed.
        if (!hasLoaded || hasClosed) return;

        SetHeadActive(false);
    }

    /// <summary>
    /// Filters to the current target. DamageHp only sets the flag, so the dimming shows on the
    /// HpPerecnt change that follows it.
    /// </summary>
    void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (m_character != null && m_character == character)
        {
            switch (type)
            {
                case RolebaseAttribute.DamageHp:
                    m_isDamage = true;
                    break;
                case RolebaseAttribute.HpPerecnt:
                    ChangeBlood(value, relativeValue);
                    break;
                case RolebaseAttribute.Level:
                    m_level.text = value.ToString();
                    break;
            }
           
        }
    }

    void OnAttributeChangeStr(PelnoTra.Character character, RolebaseAttribute type, string value)
    {
        if (m_character != null && m_character == character)
        {
            switch (type)
            {
                case RolebaseAttribute.Name:
                    m_name.text = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the panel when the current target dies; the target itself stays stored.
    /// </summary>
    void OnRoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg)
    { 
        if (character != null && character == m_character)
        {
            SetHeadActive(false);
        }
    }

    /// <summary>
    /// Compares by entity code, so a disappearance is caught even without the character object.
    /// </summary>
    void OnDisapear(ulong code)
    { 
        if (m_code != 0 && code == m_code)
        {
            SetHeadActive(false);
        }
    }

    /// <summary>
    /// Showing only restores the position. Hiding moves the panel off-screen and closes any open
    /// RoleLookInfo window, which the portrait click opens.
    /// </summary>
    void SetHeadActive(bool active)
    {
        var scene = WorldState.activeScene;
        if (active == true)
        {
            transform.localPosition = originPosition;
            return;
        }

        transform.localPosition = offsetPosition;

        RoleLookInfo wnd = Game.GlobalUI.sharedInstance.TryGet<RoleLookInfo>(Game.GlobalUI.GroupId.Default, 0);
        if (wnd != null)
        {
            wnd.Close();
        }
    }

    /// <summary>
    /// The name turns red when CombatUtil.IsRedName is true. The HP is applied with playEffect
    /// false. The final call retries the portrait now that m_roleId holds the player's ID; for
    /// non-players m_roleId is 0, so that call does nothing.
    /// </summary>
    private void SetHeadMes(string name, int level, int hpPerecent, TargetDefine role, PelnoTra.Character character)
    {
        m_name.text = name;
        if (PelnoTra.CombatUtil.IsRedName(character))
        {
            m_name.color = Color.red;
        }
        else
        {
            m_name.color = Color.white;
        }
          
        m_level.text = Convert.ToString(level); 

        ChangeBlood(hpPerecent, false, false);
        UIResourPath.SetTragetHead(role, m_headsprite, character);
        if (role == TargetDefine.Boss) {
            SetBossShow(true, ms_target_boss);
        }
        else
        {
            SetBossShow(false, ms_target_boss);
        }
        OnPicDownloadHandler(character.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
    }

    /// <summary>
    /// hpPerecent is a percentage, divided by 100 and clamped to [-1, 1]. With 4 bars and 62.5,
    /// orignBlood is 2.5, so 3 bars remain and the top one is half full. With 50, orignBlood is
    /// exactly 2.0, so 2 bars show with the top one full, not 3 with an empty top. With 0, one bar
    /// shows at 0. When m_bloodCount is 0 the count stays 1 and the fraction is used directly.
    /// </summary>
    private void ChangeBlood(float hpPerecent, bool relativeValue, bool playEffect = true)
    {
        float curValue = Mathf.Clamp(hpPerecent / 100, -1f, 1f);
        m_bloodValue = curValue;

        float realValue = m_bloodValue;
        int curBloodCount = 1;
        float orignBlood = 0;

        if (m_bloodCount > 0)
        {
            orignBlood = realValue * m_bloodCount;
            curBloodCount = (int)orignBlood;

            if (orignBlood == curBloodCount && orignBlood > 0)
            {
                realValue = 1;
            }
            else
            {
                realValue = orignBlood - curBloodCount;
                curBloodCount++;
            }
        }

        SetBlood(curBloodCount);
        m_bloodChangeBar.value = realValue;
        m_bloodEffect.SetCurValueEffect(realValue, playEffect);

        // Dims the bar to half alpha for 0.2 s after a hit. timeSetIndex keeps the latest timer so
        // OnPreDestroy can cancel it, and this == null uses Unity's destroyed-object comparison.
        if (m_isDamage)
        {
            m_isDamage = false;
            m_bloodChange.alpha = 0.5f;
            timeSetIndex = TimerUtil.SetTimeOut(0.2f, () =>
            {
                if (this == null) return;
                m_bloodChange.alpha = 1;
            });
        }
    }

    /// <summary>
    /// For more than one bar, the top colour index is (count - 1) modulo bloodColor.Length, and the
    /// bar behind it uses the previous index, wrapping to the last colour. With 5 colours and 3
    /// bars, the top uses bloodColor[2] and the background bloodColor[1]; with 6 bars, the top uses
    /// bloodColor[0] and the background bloodColor[4].
    /// </summary>
    private void SetBlood(int count)
    {
        
        if (count > 1)
        {
            var curColorNum = ((count - 1) % bloodColor.Length);
            m_bloodEffectSprite.gameObject.SetActive(true);
            m_bloodChangeBG.gameObject.SetActive(true);
            m_bloodNum.gameObject.SetActive(true);
            m_bloodChange.spriteName = string.Format("HP_Boss_{0}", bloodColor[curColorNum]);
            m_bloodEffectSprite.spriteName = string.Format("HP_Boss_{0}", bloodColor[curColorNum]);
            // The effect sprite is drawn at half the bar's RGB, so the trailing damage segment is
            // darker than the bar.
            m_bloodEffectSprite.color = new Color(m_bloodChange.color.r / 2f, m_bloodChange.color.g / 2f, m_bloodChange.color.b / 2f);
            m_bloodNum.SetStrContent(count.ToString(), Color.white);
            curColorNum = curColorNum - 1;
            if (curColorNum < 0)
            {
                m_bloodChangeBG.spriteName = count >= bloodColor.Length ? string.Format("HP_Boss_{0}", bloodColor[bloodColor.Length - 1]) : string.Format("HP_Boss_{0}", -1);
            }
            else
            {
                m_bloodChangeBG.spriteName = string.Format("HP_Boss_{0}", bloodColor[curColorNum]);
            }
        }
        else
        {
            m_bloodChangeBG.gameObject.SetActive(false);
            // With one bar showing, the effect sprite is hidden only when the target has exactly
            // one configured bar.
            if (m_bloodCount == 1)
            {
                m_bloodEffectSprite.gameObject.SetActive(false);
            }
            m_bloodEffectSprite.color = new Color( m_bloodChange.color.r / 2f,m_bloodChange.color.g/2f,m_bloodChange.color.b/2f);
            m_bloodEffectSprite.spriteName = m_blood_SprName;
            m_bloodChange.spriteName = m_blood_SprName;
            m_bloodNum.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes the remaining and run time from the target's buff cache by id instead of the signal's
    /// during value.
    /// </summary>
    void OnAddBuff(PelnoTra.Character owner, ulong uid, int id, float during, bool isRotate)
    {
        if( m_character != null && owner == m_character)
        {
            var buff = m_character.buffCache.FindBuffByID(id);
            AddBuff(uid, id, (float)buff.m_remainTime, (float)buff.m_runTime, isRotate);
        }
    }

    /// <summary>
    /// Removes the first node with this uid and rebuilds the rows; an unknown uid changes nothing.
    /// </summary>
    void OnDeleteBuff(PelnoTra.Character owner, ulong uid)
    {
        if (m_character != null && owner == m_character)
        { 
            for (int i = 0; i < m_userInfoAry.Count; i++)
            {
                OtherHeadPanel.BuffIconNode bIcon = m_userInfoAry[i];
                if (bIcon != null && bIcon.m_uid == uid)
                {
                    m_userInfoAry.Remove(bIcon);
                    UpdateIconPos();
                    break;
                }
            }
        }
        updatebufLabel();
    }

    /// <summary>
    /// Drops the old node and appends a fresh one, so an updated buff moves to the end of the list.
    /// The rows are rebuilt only through AddBuff, when AddBuff accepts the buff.
    /// </summary>
    void OnUpdateBuff(PelnoTra.Character owner, ulong uid, int id, float during, bool isRotate)
    {
        if (m_character != null && owner == m_character)
        {
            for (int i = 0; i < m_userInfoAry.Count; i++)
            {
                OtherHeadPanel.BuffIconNode bIcon = m_userInfoAry[i];
                if (bIcon != null && bIcon.m_uid == uid)
                {
                    m_userInfoAry.Remove(bIcon);
                    break;
                }
            }
            var buff = m_character.buffCache.FindBuffByID(id);
            AddBuff(uid, id, (float)buff.m_remainTime, (float)buff.m_runTime, isRotate);
        }
    }

    /// <summary>
    /// Copies the times from the buff cache by id, so nodes that share an id get the same values. A
    /// node whose buff is not found keeps its last values.
    /// </summary>
    private void UpdateBuff()
    {
        if (m_character != null)
        {
            for (var i = 0; i < m_userInfoAry.Count; i++)
            {
                var bIcon = m_userInfoAry[i];
                var retbuff = m_character.buffCache.FindBuffByID(bIcon.m_id);
                if (retbuff != null && bIcon != null)
                {
                    bIcon.m_remainTime = retbuff.m_remainTime;
                    bIcon.m_runTime = retbuff.m_runTime;

                }
            }
        }
    }

    private void updatebufLabel()
    {
        var buffCount = bufnumList.Count;
    }

    /// <summary>
    /// Skips ids that have no config, have isdisplay 0 or are not positive. Each accepted buff
    /// appends a node and rebuilds all rows.
    /// </summary>
    private void AddBuff(ulong uid, int id, float during, float runtime, bool isRotate = true)
    {
            Database.Cfgbuff buffCfg = Database.Cfgbuff.Get(id);
            if (buffCfg == null)
            {
                return;
            }

            if (buffCfg.isdisplay == 0)
            {
                return;
            }

            if (id > 0) 
            {
                var expbuf = new OtherHeadPanel.BuffIconNode();
                expbuf.m_uid = uid;
                expbuf.m_id = id;
                expbuf.m_remainTime = during;
                m_userInfoAry.Add(expbuf);

                UpdateIconPos();
            } 

        updatebufLabel();
    }

    /// <summary>
    /// Rebuilds everything from m_userInfoAry. It destroys the old rows, refills bufnumList with
    /// positive-id nodes, instantiates one row per node from the m_buff template, fills the six
    /// grid slots and then sizes the panel.
    /// </summary>
    private void UpdateIconPos()
    {
        if (m_buffList != null)
        {
            for (int i = 0; i < m_buffList.Count; i++)
            {
                GameObject.Destroy(m_buffList[i]);
            }
        }
        m_buffList.Clear(); 

        bufnumList.Clear();
        updatebufLabel();
        for (int i = 0; i < m_userInfoAry.Count; i++)
        {
            var bIcon = m_userInfoAry[i];
            if (bIcon != null && bIcon.m_id > 0)
            {
                bufnumList.Add(bIcon);
            }
        }
        for (int i = 0; i < bufnumList.Count; i++)
        {
            var bIcon = bufnumList[i];
            Database.Cfgbuff cbuff = Database.Cfgbuff.Get(bIcon.m_id);

            Transform newBuff = NGUITools.AddChild(m_buffPanel.gameObject, m_buff.gameObject).transform;
            newBuff.gameObject.SetActive(true);

            // Row i sits at y = -(count - i - 1) * 86, so the last node is at the top; with 3
            // nodes the rows are at -172, -86 and 0.
            newBuff.localPosition = new Vector3(0, -((bufnumList.Count > 0 ? bufnumList.Count - i - 1 : 0) * buffheight), 0);

            m_buffList.Add(newBuff.gameObject);

            UISprite frontSprite = newBuff.FindChild("bufficon/buffFront").GetComponent<UISprite>();
            UISprite iconSprite = newBuff.FindChild("bufficon/buffIcon").GetComponent<UISprite>();

            UIResourPath.SetAllIcon(ResourceType.Skill, iconSprite, cbuff.BuffICON.ToString());
            UIResourPath.SetAllIcon(ResourceType.Skill, frontSprite, cbuff.BuffICON.ToString());
            PelnoTra.Buff retBuff = m_character.buffCache.FindBuffByID(bIcon.m_id);
            if (retBuff == null)
            {
                Debug.LogError(retBuff.m_id + ":" + cbuff.BuffName);
            }
            // Total duration in seconds is BuffDuration[0], plus BuffDuration[1] for each level
            // above 1 when a second value exists. With {10000, 2000} at level 3 the total is 14,
            // and 7000 ms remaining gives a fill of 0.5.
            double allprogress = (cbuff.BuffDuration[0] + (cbuff.BuffDuration.Length == 2 ? (double)cbuff.BuffDuration[1] * (retBuff.m_level - 1) : 0)) / 1000;

            float progress = (float)(bIcon.m_remainTime / 1000);

            if(bIcon.m_remainTime> 0)
            { 
                TweenSpriteFillAmount.Begin(iconSprite, progress, (float)(progress / allprogress), 0);
            }
            else //无限时间
            {
                // A remaining time of zero or less, including -1 for eternal, shows a full icon.
                TweenSpriteFillAmount.Begin(iconSprite, progress, 1.0f, 1.0f); 
            }

            UILabel nameLabel = newBuff.FindChild("name").GetComponent<UILabel>();
            nameLabel.text = cbuff.BuffName;
            UILabel timeLabel = newBuff.FindChild("time").GetComponent<UILabel>();
            newBuff.FindChild("describe").GetComponent<UILabel>().text = cbuff.BuffDescribe.ToString();
            // BuffType 0 is drawn green and any other value red.
            if (cbuff.BuffType == 0)
            {
                nameLabel.color = Color.green;
                timeLabel.color = Color.green;
            }
            else
            {
                nameLabel.color = Color.red;
                timeLabel.color = Color.red;
            }
        }

        // The grid has six slots named 0 to 5. Filled slots are scaled to one and the rest to
        // zero, which hides them.
        for (int i = 0; i < 6; i++)
        {
            Transform tf = m_buffGrid.transform.FindChild(i.ToString());
            if (bufnumList != null && bufnumList.Count >= i + 1)
            {
                OtherHeadPanel.BuffIconNode bIcon = bufnumList[i];
                Database.Cfgbuff cbuff = Database.Cfgbuff.Get(bIcon.m_id);

                tf.localScale = Vector3.one;
                UISprite iconSprite = tf.FindChild("Icon").GetComponent<UISprite>();
                UISprite bgsprite = tf.FindChild("BG").GetComponent<UISprite>();

                UIResourPath.SetAllIcon(ResourceType.Skill, bgsprite, cbuff.BuffICON.ToString());
                UIResourPath.SetAllIcon(ResourceType.Skill, iconSprite, cbuff.BuffICON.ToString());

                PelnoTra.Buff retBuff = m_character.buffCache.FindBuffByID(bIcon.m_id);
                double allprogress = (cbuff.BuffDuration[0] + (cbuff.BuffDuration.Length == 2 ? (double)cbuff.BuffDuration[1] * (retBuff.m_level - 1) : 0)) / 1000;
                float progress = (float)(bIcon.m_remainTime / 1000);

                if (bIcon.m_remainTime > 0)
                {
                    TweenSpriteFillAmount.Begin(iconSprite, progress, (float)(progress / allprogress), 0);
                }
                else //无限时间
                {
                    TweenSpriteFillAmount.Begin(iconSprite, progress, 1.0f, 1.0f);
                }

            }
            else
            {
                tf.localScale = Vector3.zero;
            }
        }

        // For up to four nodes, the clip rect is centred at -(count - 1) * 43 with a height of
        // count * 86, and the background is 20 pixels taller. With 3 nodes that gives a centre of
        // -86, a height of 258 and a background of 278. Above four nodes, the rect and background
        // keep their last size.
        if (bufnumList.Count <= 4)
        {
            UIPanel pl = m_buffPanel.GetComponent<UIPanel>();
            if (pl != null)
            {
                pl.SetRect(0, -((bufnumList.Count > 0 ? bufnumList.Count - 1 : 0) * buffheight / 2), 360, bufnumList.Count * buffheight);
                m_buffBg.height = 20 + (int)(bufnumList.Count * buffheight);
            }
        }
        if (bufnumList == null || bufnumList.Count == 0)
        {
            CloseBufShowPanel();
        }
    }

    /// <summary>
    /// Clears the old target's buffs and rebuilds empty rows. It then adds at most the last four
    /// cache entries, walking backwards so the newest is added first, and each AddBuff rebuilds the
    /// rows again.
    /// </summary>
    private void InitBuffIcon(PelnoTra.Character entity)
    {
        m_userInfoAry.Clear();
        UpdateIconPos();
        if (entity != null)
        {
            if (entity.buffCache != null)
            {
                var bufAry = entity.buffCache.BuffAry;
                var count = bufAry.Count;
                var timenow = Time.time;

                for (var i = (count - 1); i >= Math.Max(0 ,bufAry.Count - 4); i--)
                {
                    var buff = bufAry[i];
                    if (buff.m_id > 0)
                    {
                        AddBuff(buff.m_uid, buff.m_id, (float)buff.m_remainTime, (float)buff.m_runTime, buff.m_durationDisplay);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancels the latest bar-dimming timer before the base teardown runs.
    /// </summary>
    protected override void OnPreDestroy()
    {
        TimerUtil.RemoveTimeOut(timeSetIndex);
        base.OnPreDestroy();
    }

    int timeSetIndex;

    const string ms_target_boss = "target_boss";
    const string m_BossbgPath = "Textures/UI/BossHeadUI";

    private int m_timeindex;

    /// <summary>
    /// The BG_Boss texture is optional: without it m_bossShow stays null and SetBossShow does
    /// nothing. When it is present, the texture starts hidden.
    /// </summary>
    private void InitBossShow() {
        if (m_offset == null)
        {
            return;
        }
        var bossObj = m_offset.FindChild("BG_Boss");
        if (bossObj == null)
        {
            return ;
        }
        m_bossShow = bossObj.GetComponent<UITexture>();
        SetBossShow();
    }

    /// <summary>
    /// Enables or disables the boss texture and starts an async load of the boss background on
    /// every call, whether it is being shown or not. A loaded texture is recorded in
    /// m_dynaUsedTextures. A texture that arrives after m_bossShow is gone, or a failed load, is
    /// passed to UnloadTexture instead.
    /// </summary>
    private void SetBossShow(bool setShow = false, string picName = null) {
        if (m_bossShow != null)
        {
            m_bossShow.enabled = setShow;
            TextureLoader.AsyncLoadTexture(m_BossbgPath, delegate(UnityEngine.Object retObject) {
                Texture2D texture = retObject as Texture2D;
                if (m_bossShow != null && texture != null)
                {
                    m_bossShow.mainTexture = texture;
                    m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
            }, 0);
        }
    }

    /// <summary>
    /// Display state for one buff: m_uid identifies the instance and m_id the config and cache
    /// entry. m_remainTime is in milliseconds, with -1 meaning eternal.
    /// </summary>
    private class BuffIconNode
    {
        public ulong m_uid = 0;
        public int m_id = 0;
        public double m_remainTime = 0;
        public double m_runTime = 0;
    }
}
