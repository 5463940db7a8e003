/*
 * Drives the combat control pad. Once the UI loads it caches the skill, attack, dash, unique-skill
 * and target buttons and subscribes to skill, scene, player and buff signals. From then on it
 * keeps button icons, locks, cooldown displays and tint in step with the local player's skill
 * data. Each button stores its skill id as a string tag, which FindSlotBySkillId, SetCD and the
 * press handlers parse back. Presses feed the player blackboard and call UseSkill, and while a
 * press is held OnUpdate casts the stored id again about every half second until release. Destroy
 * removes the signal handlers that OnUIResLoaded adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;
using Locale;
using Common;
using Network;
using Network.Messages;
using static Common.Utils;
using PelroTo;
using PelnoTra;
using CommonTools;

/// <summary>
/// Also acts as a guide action layer; the hooks at the end only tidy the main panel and never allow
/// skipping.
/// </summary>
public class ControlPadPanel : UIScene, GuideSys.IGuideActionLayer
{
    
    /// <summary>
    /// Asset path of the unique-skill button halo, set by SetUniqueVFXByCareer; a career that
    /// method does not list keeps whatever path was set before.
    /// </summary>
    private string m_VFXPath = "";
    private bool isOpen = true;
    #region 控制点击常量
    
    /// <summary>
    /// Seconds a held button waits between repeats in OnUpdate. The timer must exceed this value,
    /// so at 60 frames per second (about 0.0167 s per frame) a repeat fires on roughly the 31st
    /// frame.
    /// </summary>
    private float m_continueUseSkillIntervalTime = 0.5f;
    #endregion

    #region 技能栏
    //主技能栏
    private Transform[] m_skillTrans = new Transform[5];
    /// <summary>
    /// Five main slots; array index i matches slot number i+1 in the player's skill tables. Only
    /// the first four buttons get OnClick_Skill; the fifth slot's button serves the unique skill.
    /// </summary>
    private GameObject[] m_skillButtons = new GameObject[5];
    /// <summary>
    /// Lock overlay per main slot; active while the slot is locked, as decided by ChangeSkillLock
    /// and OpenSkillSlot.
    /// </summary>
    private GameObject[] m_skillLockNodes = new GameObject[5];
    /// <summary>
    /// Per-skill energy flag: true when CombatUtil.CheckEnergyValid passes for the local player. It
    /// is filled by SetSpShow and read by SetBtnState, where a missing entry counts as true.
    /// </summary>
    private Dictionary<uint, bool> m_spFactor = new Dictionary<uint, bool>();
    /// <summary>
    /// Per-skill flag for skills with a limited stored-use count: true while the stored count is
    /// above zero. It is filled by SetSaveNumberShow, and a missing entry counts as true in
    /// SetBtnState.
    /// </summary>
    private Dictionary<uint, bool> m_numFactor = new Dictionary<uint, bool>();
    /// <summary>
    /// Local positions of the main buttons, captured once at load for indices 0 to 4.
    /// </summary>
    private Vector3[] m_pos = new Vector3[6];
    //附加技能栏
	private Transform[] m_assitSkillTrans = new Transform[3];
	/// <summary>
	/// Assist buttons share OnClick_Skill with the main slots; they stay hidden until
	/// UpdateAssitSkill shows those the player's level allows.
	/// </summary>
	private GameObject[] m_assitSkillButtons = new GameObject[3];

    /// <summary>
    /// Career skills with m_unNormal 2 and base level above 1, in config order; entry i drives
    /// assist button i, and entries past the third are ignored.
    /// </summary>
    List<SkillProtoShow> assistSkills = new List<SkillProtoShow>();
    /// <summary>
    /// Ids of ordinary career skills (m_unNormal 0, base level above 1), followed by the unique
    /// skill id when there is one. EnterScene pairs entry i with lock node i to draw the locked
    /// icons.
    /// </summary>
    List<uint> m_skillId = new List<uint>();
    #endregion

    /// <summary>
    /// One-based rank of the next target UpdateChooseTarget picks, where 1 is the nearest. It grows
    /// by one on each tap and falls back to 1 once it exceeds the number of candidates.
    /// </summary>
    private int num = 1;
    /// <summary>
    /// Candidate targets, rebuilt from scratch on every tap of the choose-target button.
    /// </summary>
    private List<Entity> targetList = new List<Entity>();
    /// <summary>
    /// Radius, in world units, within which UpdateChooseTarget accepts targets around the local
    /// player.
    /// </summary>
    private float m_Distance = 30f;
    /// <summary>
    /// Slot 5 is shown or hidden only by moving it between these two positions, which differ in z
    /// alone; no SetActive call is involved.
    /// </summary>
    private Vector3 skill_4ShowPos = new Vector3(-177f, 31f, 2f);
    private Vector3 skill_4HidePos = new Vector3(-177f, 31f, -99999f);

    /// <summary>
    /// Backing field for controlInput, filled on first successful lookup.
    /// </summary>
    private ControlPadInput m_controlInput;
    
    private Transform offset;

    /// <summary>
    /// Hang-up banner under MainPanel, shown while the player's auto attack is on.
    /// </summary>
    private GameObject m_hangUpShow;

    //普攻
    private Transform m_attackTrs;

    

    /// <summary>
    /// Button of the fifth slot, used for the unique skill; it carries that skill's SkillCDShow and
    /// is the parent search root for the halo loaded by LoadUniqueBtnVFX.
    /// </summary>
    private GameObject m_changeWeaponModel;
    /// <summary>
    /// Template icon that SetuniqueSkill shows only when the unique skill is open and the current
    /// map is a weapon-material map.
    /// </summary>
    public GameObject m_wakeTemp;
    //是否是换装技能调用的技能
    private bool isUseUniqueSkill = false;

    /// <summary>
    /// Halo effect on the unique-skill button; null means none is loaded, which is what lets
    /// LoadUniqueBtnVFX start a load.
    /// </summary>
    private VFXffect wakeEffect;

    private const double wakeOffSet = 1100f;
    private UISprite wakeMask;

    private UISprite m_changePic;

    private bool isHidden = false;

    //continue
    private uint m_continueUseSkillId = m_inValidSkillId;

    /// <summary>
    /// No held button. OnUpdate does nothing while the stored held id equals this value, and
    /// release handlers reset to it.
    /// </summary>
    private const uint m_inValidSkillId = 0;
    /// <summary>
    /// Sentinel stored while the normal attack is held; at each repeat OnUpdate replaces it with
    /// the player's current general skill id, so a changed general skill is picked up.
    /// </summary>
    private const uint m_commonAttack = uint.MaxValue;
    /// <summary>
    /// Sentinel (int.MaxValue) stored while the transformed attack is held; OnUpdate replaces it
    /// with m_transAttackSkillID at each repeat.
    /// </summary>
    private const uint m_commonTransAttack = 2147483647;
    /// <summary>
    /// Skill cast by the transformed attack button, set from the first id given to
    /// SetSkillLockForTransToUse.
    /// </summary>
    private uint m_transAttackSkillID;

    /// <summary>
    /// Seconds accumulated since the last repeat of the held skill; reset after each repeat and on
    /// release of a skill button.
    /// </summary>
    private float m_durationTime = 0.0f;

    //选择怪物
    private Transform chooseTargetTrs;


    //unique skill
    private bool isInitUniqueSkill = false;
    /// <summary>
    /// Chosen in addSkilllist from the career skills with m_unNormal 3; when several match, the
    /// last one wins. Stays null for a career without one, and every user checks for that.
    /// </summary>
    private SkillProtoClient m_uniqueSkill;
    /// <summary>
    /// Effect container bound to the panel root; created lazily by OnEnable or PlayHangUpSlotVFX,
    /// stopped on disable and dropped in Destroy.
    /// </summary>
    private PelroTo.VFX.BindVFXContainer m_vfxCont = null;
    private uint m_uniqueVFXId = 0;
    /// <summary>
    /// Setting a nonzero id puts that effect at render order -2. Setting 0 looks up the previously
    /// stored id, restores its order to 0 and then clears it. Without a VFXManager instance the
    /// setter stores nothing.
    /// </summary>
    private uint uniqueVFXId
    {
        get { return m_uniqueVFXId; }
        set
        {
            if (VFXManager.Instance != null)
            {
                VFXBase vfx = VFXManager.Instance.Get(value == 0 ? m_uniqueVFXId : value);
                if (vfx != null)
                    UnityUtils.SetRenderOrder(vfx.transform, value == 0 ? 0 : -2);
                m_uniqueVFXId = value;
            }
        }
    }

    //冲刺按钮
    private GameObject m_dashSkill;

    private Entity ent;
    private Entity oldent;

    //技能按钮特效
    private const int SkillEffectDepth = 12;

    /// <summary>
    /// Released and set back to null by StopAllVfx_Ver2.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.CacheDataByCommand<GameObject> m_cacheSkillRingVFXPrefab;

    /// <summary>
    /// Id of the most recent buff-message timeout; Destroy cancels this one.
    /// </summary>
    private int m_timerId;

    /// <summary>
    /// Skill ring effect per one-based slot index. PlayBtnEffect returns early when the key already
    /// exists, so each slot holds at most one ring.
    /// </summary>
    private Dictionary<byte, GameObject> m_controlPadSlotPrefabs = new Dictionary<byte, GameObject>();

    /// <summary>
    /// The same slot indices in insertion order, so StopAllVfx_Ver2 can walk them; adds and
    /// removals always touch both collections together.
    /// </summary>
    private List<byte> m_controlPadSlotIndex = new List<byte>();

    /// <summary>
    /// Looks the input component up in the default UI group and retries on every access while it is
    /// still null.
    /// </summary>
    private ControlPadInput controlInput
    {
        get
        {
            if (m_controlInput == null)
            {
                m_controlInput = Game.GlobalUI.sharedInstance.TryGet<ControlPadInput>(Game.GlobalUI.GroupId.Default);
            }

            return m_controlInput;
        }
    }


    /// <summary>
    /// Read from LPersistentData on every access; the auto-fight code instead reads the blackboard
    /// from the player's controller.
    /// </summary>
    private PelnoTra.PlayerBT.Blackboard blackBoard
    {
        get { return PelnoTra.LPersistentData.backboard; }
    }

    /// <summary>
    /// Runs once the panel's UI resources exist. It first subscribes the signal handlers that
    /// Destroy later removes, then caches child nodes by name. Each looked-up path must exist in
    /// the prefab, since a missing child makes the following member access throw.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        Sig.skill.slot_SkillInfo += UpdateSkillInfo;
        Sig.skill.slot_ChangeSInkillSlotInfo += SkillSlotChange;
        Sig.skill.slot_ChangeTransformSkillSlotInfo += SkillSlotChange;
        Sig.skill.slot_InitInitiativeSkillSlotInfo += SkillSlotInfo;
        Sig.skill.slot_SetCD += SetCD;
        Sig.skill.slot_ExchangeSkill += ExchangeSkill;
        Sig.scene.slot_HangUpModelChange += HangUpModelChange;
        Sig.skill.slot_AddHangUpSkillSlot += AddHangUpSkillSlot;
        Sig.skill.slot_DelHangUpSkillSlot += DelHangUpSkillSlot;
        Sig.skill.slot_SetSkillWaitCD += ResponseSetSkillWaitCD;
        Sig.skill.slot_CancelSkillWaitCD += ResponseCancelSkillWaitCD;
        Sig.skill.slot_SkillSaveNumberChange += SetSaveNumberShowAck;
        Sig.skill.slot_OpenSkillSlot += OpenSkillSlot;
        Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;
        Game.Sig.scene.slot_ChangeMap += this.ChangeMap;
        Game.Sig.scene.slot_EnterScene += this.EnterScene;
        Game.Sig.player.slot_PlayerEntityInited += CreateLocalPlayer;
        BuffCache.delegate_BuffInfo += OnNetMessage;

        offset = rootTransform;



        m_attackTrs = offset.FindChild("AttackButton");

        //挂机
        m_hangUpShow = UnityUtils.GetParentTrans(rootTransform, "MainPanel").FindChild("Top/HangUpShow").gameObject;

        //目标选择相关
        chooseTargetTrs = rootTransform.FindChild("ChooseTarget");

        //===============================技能===============================
        //主技能
        Transform tempTransform = offset.FindChild("AllSkill");
        // Buttons start hidden and every lock node shown; UpdateSkillIcon, OpenSkillSlot and
        // ChangeSkillLock later reveal what the player may use.
        for (int i = 0; i < 5; i++)
        {
            m_skillTrans[i] = tempTransform.FindChild(string.Format("Skill_{0}", i));
            m_skillButtons[i] = m_skillTrans[i].FindChild("Button").gameObject;
            m_skillButtons[i].SetActive(false);

            m_skillLockNodes[i] = m_skillTrans[i].Find("Bg/Node").gameObject;
            m_skillLockNodes[i].SetActive(true);
            
            m_pos[i] = m_skillButtons[i].transform.localPosition;
            // Index 4 is left out here because its button gets OnClick_UniqueSkill further down
            // instead.
            if(i<4)
            {
                UIEventListener.Get(m_skillButtons[i]).onPress += OnClick_Skill;
            }
        }
        // The fifth slot's button doubles as the unique-skill button; its Foreground sprite is
        // kept in wakeMask.
        m_changeWeaponModel = m_skillTrans[4].FindChild("Button").gameObject;
        wakeMask = m_changeWeaponModel.transform.FindChild("Foreground").GetComponent<UISprite>();
        m_wakeTemp = offset.FindChild("WeaponSkill_Temp").gameObject;

        //====附加技能
        for (int i = 0; i < m_assitSkillTrans.Length; i++)
        {
            // Assist nodes are named from Buff_1, one above the array index, and all start hidden.
            m_assitSkillTrans[i] = tempTransform.FindChild(string.Format("Buff_{0}", i+1));
            m_assitSkillButtons[i] = m_assitSkillTrans[i].FindChild("Button").gameObject;
            UIEventListener.Get(m_assitSkillButtons[i]).onPress += OnClick_Skill;
            m_assitSkillTrans[i].gameObject.SetActive(false);
        }
        //====
        //===============================技能===============================

        //////////////////////////////////////////////////////
        //冲刺按钮
        m_dashSkill = offset.FindChild("Dash/Button").gameObject;
        //=============================按钮事件============================
        UIEventListener.Get(m_attackTrs.gameObject).onPress += OnClick_Attack;
        // Press and release both arrive here, so the unique skill cancels its blackboard input on
        // release like the other buttons.
        UIEventListener.Get(m_changeWeaponModel).onPress += OnClick_UniqueSkill;
        // Dash uses a click rather than a press handler, so holding it does not repeat.
        UIEventListener.Get(m_dashSkill).onClick += OnClick_Dash;
        //==============================寻找怪物=================================
        UIEventListener.Get(chooseTargetTrs.gameObject).onClick += UpdateChooseTarget;
    }

    /// <summary>
    /// Waits 0.2 s before acting on a buff message, then refreshes the slot locks only when the
    /// buff belongs to the local player and either has no config row or has BuffEffect 33 with flag
    /// 1. Each message starts its own timer and overwrites m_timerId.
    /// </summary>
    private void OnNetMessage(GS2U_BuffInfo msg)
    {
        m_timerId = TimerUtil.SetTimeOut(0.2f, () =>
        {
            var cfg = Database.Cfgbuff.Get((int)msg.m_buffID);
            var activeScene = WorldState.activeScene;
            if ( activeScene != null)
            {
                var player = activeScene.Find<Character>(msg.m_code);
                if (player != null && player.IsLocalPlayer())
                {
                    if(cfg == null)
                    {
                        ChangeSkillLock();
                        return;
                    }

                    if (cfg.BuffEffect == 33 && msg.m_flag == 1)
                    {
                        ChangeSkillLock();
                    }
                }
            }
            return;
        });
    }

    /// <summary>
    /// Acts only for the local player: refreshes the hang-up banner and rebuilds the career skill
    /// lists that EnterScene and UpdateSkillIcon read. Also reached when the Career attribute
    /// changes.
    /// </summary>
    private void CreateLocalPlayer(PelnoTra.Player player)
    {
        if (player.IsLocalPlayer())
        {
            ChangeHangUpShowState(player as LocalPlayer);
            CareerCfgSkill(player as LocalPlayer);
        }
    }

    /// <summary>
    /// Cycles the selection through nearby targets on each tap. The old selection is erased first,
    /// so if no candidate qualifies the player ends up with nothing selected.
    /// </summary>
    private void UpdateChooseTarget(GameObject go)
    {
        targetList.Clear();
        PelnoTra.PlayerBT.Blackboard backboard = PelnoTra.LPersistentData.backboard;
        backboard.Erase_SelectedEntity();
        backboard.Erase_ObjectSelected();
        var scene = WorldState.activeScene;
        if (scene != null)
        {
            // A candidate must be visible, within m_Distance of the local player, alive and
            // accepted by CombatUtil.IsMainTargetValid; monsters and players are tested alike, and
            // other entity kinds are skipped.
            scene.entities.ForEach((c, e) =>
            {
                // Invisible entities are never offered as targets.
                if (e != null && !e.pfsm.IsExistState((uint)RoleState.Invisible))
                {
                    LocalPlayer lp = scene.GetLocalPlayer();
                    if (Vector3.Distance(e.position, lp.transform.localPosition) <= m_Distance)
                    {
                        PelnoTra.Monster monster = e as PelnoTra.Monster;
                        if (monster != null)
                        {
                            if (!monster.IsDead() && CombatUtil.IsMainTargetValid(lp,0, monster))
                            {
                                targetList.Add(monster);
                            }
                        }
                        else
                        {
                            PelnoTra.Player player = e as PelnoTra.Player;
                            if (player != null && !player.IsDead() && CombatUtil.IsMainTargetValid(lp, 0, player))
                            {
                                targetList.Add(player);
                            }
                        }
                    }
                }
            });
            if (targetList.Count >0)
            {
                if (num > targetList.Count)
                {
                    num = 1;
                }

                // Sorting puts the farthest first, so targetList[Count - num] is the num-th
                // nearest. With targets at 5, 10 and 20 units the list becomes [20, 10, 5]; taps
                // pick 5, then 10, then 20, and on the fourth tap num is 4, above the count 3, so
                // it resets and 5 is picked again.
                targetList.Sort(choose);
                ent = targetList[targetList.Count - num];
                backboard.Write_SelectedEntity(ent);
                backboard.Write_ObjectSelected(ent);
                backboard.Write_MoveToBreakFlag(false);
                // Only while auto attack is on does the pick also become the attack target.
                if (backboard.autoAttack)
                {
                    backboard.Write_AttackTarget(ent as Character);
                }
                num++;
            }
        }
    }
    /// <summary>
    /// Comparer for UpdateChooseTarget that orders by distance to the local player, farthest first,
    /// because it compares the second entity's distance against the first's.
    /// </summary>
    private int choose(Entity ent1,Entity ent2)
    {
        LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
        return Vector3.Distance(ent2.position, lp.transform.localPosition).CompareTo(Vector3.Distance(ent1.position, lp.transform.localPosition));
    }

    /// <summary>
    /// Marks the panel hidden so PlayHangUpSlotVFX ignores requests, and removes every effect,
    /// including the hang-up rings.
    /// </summary>
    void OnDisable()
    {
        isHidden = true;
        StopAllVfx();
        StopAllVfx_Ver2();
    }

    /// <summary>
    /// Re-creates the effect container if Destroy dropped it, then replays the hang-up rings and
    /// refreshes icons, because OnDisable removed all effects.
    /// </summary>
    void OnEnable()
    {
        isHidden = false;

        if (m_vfxCont == null)
        {
            m_vfxCont = new PelroTo.VFX.BindVFXContainer();
            m_vfxCont.Bind(rootTransform);
        }

        InitHangUpSkillSlot();
        UpdateSkillIcon();
    }

    /// <summary>
    /// Replays a ring for every slot in the player's hangUpSkillSlot list, but only while no ring
    /// exists yet, so repeated calls from OnEnable and EnterScene do not double them.
    /// </summary>
    private void InitHangUpSkillSlot()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            if (player != null && player.skills != null && m_controlPadSlotPrefabs.Count == 0)
            {
                List<byte> table = player.skills.hangUpSkillSlot;
                if (table != null && table.Count > 0)
                {
                    for (int i = 0; i < table.Count; i++)
                    {
                        PlayHangUpSlotVFX(table[i], FindSlotByIndex(table[i]));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops any queued skill inputs and stops the held-button repeat so nothing carries across a
    /// map change.
    /// </summary>
    private void ChangeMap(Database.Cfgmapsetting mapInfo)
    {
        var blackboard = this.blackBoard;
        if (blackboard != null)
        {
            blackboard.CancelInputTypeAll(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        SetContinueUseSkillId(m_inValidSkillId);
    }
    /// <summary>
    /// Resets inputs and the held repeat, then rebuilds the pad for the new scene in order: hang-up
    /// banner, locked icons of the career skills, slot contents, unique skill and hang-up rings.
    /// </summary>
    public void EnterScene(int mapid)
    {
        var blackboard = this.blackBoard;
        if (blackboard != null)
        {
            blackboard.CancelInputTypeAll(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        SetContinueUseSkillId(m_inValidSkillId);

        //m_uniqueSkill
        if (WorldState.activeScene != null)
        {
            var player = WorldState.activeScene.GetLocalPlayer();
            if (player != null)
            {
                ChangeHangUpShowState(player);
                for (int i = 0; i < m_skillId.Count && i < m_skillTrans.Length; i++)
                {
                    // Draws each career skill's icon on the matching lock node in its locked form;
                    // the unique skill is skipped inside InitSkillLock.
                    InitSkillLock(m_skillId[i], m_skillLockNodes[i].transform, true);
                }
            }
        }

        SkillSlotLoad();

        //m_uniqueSkill
        InituniqueSkill();

        InitHangUpSkillSlot();
        // The lock state is recomputed four frames later rather than at once.
        TimerUtil.AddFramesAction(() =>
        {
            ChangeSkillLock();
        }, 4);
    }

    /// <summary>
    /// The cooldown is initialised before the button itself; SetuniqueSkill runs whenever the
    /// button node exists.
    /// </summary>
    private void InituniqueSkill()
    {
        InituniqueSkillCd();
        if (m_changeWeaponModel)
        {
            SetuniqueSkill();
        }
    }
    /// <summary>
    /// Runs at most once per panel: the flag is set before the cooldown lookup, so later calls
    /// return at once. While m_uniqueSkill is null it returns without setting the flag, leaving a
    /// later call free to run.
    /// </summary>
    private void InituniqueSkillCd()
{
        if (isInitUniqueSkill)
        {
            return;
        }
        if(m_uniqueSkill == null)
        {
            return;
        }
        isInitUniqueSkill = true;
        int id = m_uniqueSkill.m_baseData.SkillID;
        var skill = LPersistentData.skillStatus;
        if (skill != null && skill.skillCD != null && skill.skillCD.Contains((int)id))
        {
            double cd = skill.GetSkillCD((int)id);
            if (cd >= 0.0f)
            {
                SkillCDShow skillCD = m_changeWeaponModel.RequireComponent<SkillCDShow>();
                if (skillCD != null)
                {
                    skillCD.maxTime = SetMaxTime(m_uniqueSkill.m_cd, skillCD.maxTime, id);
                    skillCD.isCD = true;

                    // Remaining time is truncated to whole seconds, so 4.8 s shows as 4.
                    if (!IsSpecialWeaponSkill(id))
                        skillCD.skillCDRemainTime = (int)cd;
                }
            }
        }
    }

    /// <summary>
    /// Adds the ring for a slot the local player has put into hang-up; other characters' signals
    /// are ignored.
    /// </summary>
    private void AddHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            GameObject go = FindSlotByIndex(slotIndex);
            if (go != null)
            {
                PlayHangUpSlotVFX(slotIndex, go);
            }
        }
    }

    /// <summary>
    /// Slot indices are one-based: index 1 maps to m_skillButtons[0], and indices above 5 give
    /// null.
    /// </summary>
    private GameObject FindSlotByIndex(byte slotIndex)
    {
        if (slotIndex - 1 < m_skillButtons.Length)
        {
            return m_skillButtons[slotIndex - 1];
        }
        return null;
    }

    private void DelHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            GameObject go = FindSlotByIndex(slotIndex);
            if (go != null)
            {
                StopHangUpSlotVFX(slotIndex, go);
            }
        }
    }

    /// <summary>
    /// Does nothing while the panel is hidden; OnEnable replays the rings from the player's list
    /// instead.
    /// </summary>
    private void PlayHangUpSlotVFX(byte slotIndex, GameObject go)
    {
        if (go == null || isHidden)
        {
            return;
        }

        if (m_vfxCont == null)
        {
            m_vfxCont = new PelroTo.VFX.BindVFXContainer();
            m_vfxCont.Bind(rootTransform);
        }

        this.PlayBtnEffect(slotIndex, go);
    }

    private void StopHangUpSlotVFX(byte slotIndex, GameObject go)
    {
        if (go == null)
        {
            return;
        }

        StopSkillSlotBtnEffect(slotIndex);
    }

    /// <summary>
    /// Mirrors OnUIResLoaded by removing its signal handlers, then removes all effects, drops the
    /// container and cancels the last buff timeout.
    /// </summary>
    public void Destroy()
    {
        Sig.skill.slot_SkillInfo         -= UpdateSkillInfo;
        Sig.skill.slot_ChangeSInkillSlotInfo -= SkillSlotChange;
        Sig.skill.slot_InitInitiativeSkillSlotInfo -= SkillSlotInfo;
        Sig.skill.slot_SetCD                 -= SetCD;
        Sig.skill.slot_ExchangeSkill                 -= ExchangeSkill;
        Sig.scene.slot_HangUpModelChange -= HangUpModelChange;
        Sig.skill.slot_AddHangUpSkillSlot -= AddHangUpSkillSlot;
        Sig.skill.slot_DelHangUpSkillSlot -= DelHangUpSkillSlot;
        Sig.skill.slot_SetSkillWaitCD -= ResponseSetSkillWaitCD;
        Sig.skill.slot_CancelSkillWaitCD -= ResponseCancelSkillWaitCD;
        Sig.skill.slot_SkillSaveNumberChange -= SetSaveNumberShowAck;
        Sig.skill.slot_OpenSkillSlot -= OpenSkillSlot;
        Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        Sig.skill.slot_ChangeTransformSkillSlotInfo -= SkillSlotChange;
        Game.Sig.scene.slot_ChangeMap -= this.ChangeMap;
        Game.Sig.scene.slot_EnterScene -= this.EnterScene;
        Sig.player.slot_PlayerEntityInited -= CreateLocalPlayer;
        BuffCache.delegate_BuffInfo -= OnNetMessage;
        StopAllVfx();
        StopAllVfx_Ver2();
        m_vfxCont = null;
        TimerUtil.RemoveTimeOut(m_timerId);
    }

    /// <summary>
    /// Stopping everything in the container also resets uniqueVFXId through its setter, which
    /// restores the old effect's render order.
    /// </summary>
    private void StopAllVfx()
    {
        if (m_vfxCont != null)
            m_vfxCont.StopAll();
        uniqueVFXId = 0;
    }

    public void SetBasicsSkillIcon()
    {
        LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
        if (player != null)
        {
            var businessCard = player.skills.generalSkill.m_id;
        }
    }

    /// <summary>
    /// Only Active slots are handled; for any other type slotBtn stays null and nothing changes.
    /// Whether the slot opens depends on the player-wide condition from UpdateSkillOpenCondition,
    /// not on the slot index.
    /// </summary>
    private void OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner)
    {
        PelnoTra.LocalPlayer localPlayer = owner as PelnoTra.LocalPlayer;
        if (localPlayer != null)
        {
            GameObject slotBtn = null;
            GameObject lockNode = null;
            if (type == SkillTypeMark.Active)
            {
                slotBtn = m_skillButtons[slotIndex - 1];
                lockNode = m_skillLockNodes[slotIndex - 1];
            }

            if (slotBtn != null)
            {
                bool isOpen = UpdateSkillOpenCondition(localPlayer);

                if (isOpen)
                {
                    // Slot 5 is additionally moved between its show and hide positions.
                    if(slotIndex == 5)
                        m_skillTrans[slotIndex - 1].localPosition = skill_4ShowPos;
                    lockNode.SetActive(false);
                }
                else
                {
                    if (slotIndex == 5)
                        m_skillTrans[slotIndex - 1].localPosition = skill_4HidePos;
                    lockNode.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Ignores every character but the local player. An Sp change recomputes the energy flag and
    /// tint of each main button; a Career change rebuilds the career skill lists.
    /// </summary>
    public void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (!character.IsLocalPlayer())
        {
            return;
        }

        if (type == RolebaseAttribute.Sp)
        {
            int currentSp = character.props.GetBaseProp<int>(RolebaseAttribute.Sp);
            for (int i = 0; i < m_skillButtons.Length; i++)
            {
                SetSpShow(m_skillButtons[i]);
            }
            var localPlayer = character as LocalPlayer;
            if (localPlayer == null || localPlayer.skills == null)
            {
                return;
            }

            var dataTable = localPlayer.skills.initiative;

            if (dataTable != null)
            {
                for (int i = 0; i < dataTable.GetArrayCount(); i++)
                {
                    SkillSlotInfo skillSlotInfo = null;
                    dataTable.TryGet(i, ref skillSlotInfo);
                }
            }
        }
        else if (type == RolebaseAttribute.Career)
        {
            this.CreateLocalPlayer(character as PelnoTra.Player);
        }
    }

    /// <summary>
    /// Reads the skill id from the button's tag; a tag that does not parse, or parses to 0 as
    /// cleared slots do, leaves the button untouched. Otherwise it records whether the player has
    /// the energy for the skill and retints the button.
    /// </summary>
    private void SetSpShow(GameObject skillButton)
    {
        if (WorldState.activeScene != null)
        {
            var player = WorldState.activeScene.GetLocalPlayer();
            if (player != null)
            {
                var tag = UICustomDataHolder.Get(skillButton).data as string;
                uint skillID = 0;
                if (uint.TryParse(tag, out skillID))
                {
                    if (skillID != 0)
                    {
                        var skillData = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
                        if (!m_spFactor.ContainsKey(skillID))
                        {
                            m_spFactor.Add(skillID, true);
                        }
                        if (skillData != null)
                        {
                            if (CombatUtil.CheckEnergyValid(player, skillData))
                            {
                                m_spFactor[skillID] = true;
                            }
                            else
                            {
                                m_spFactor[skillID] = false;
                            }
                            SetBtnState(skillID, skillButton.transform);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A button is enabled unless one of its two recorded flags is false; a missing flag counts as
    /// true. With energy true and no count entry it is white; with energy true and count false it
    /// is greyed; with energy false it is greyed whatever the count.
    /// </summary>
    private void SetBtnState(uint skillId, Transform btnTrans)
    {
        if (skillId == 0 || btnTrans == null)
        {
            return;
        }

        bool spFactor = false;
        bool numFactor = false;
        if (m_spFactor.TryGetValue(skillId, out spFactor))
        {
            if (spFactor)
            {
                if (m_numFactor.TryGetValue(skillId, out numFactor))
                {
                    if (numFactor)
                    {
                        EnableBtn(btnTrans);
                    }
                    else
                    {
                        UnableBtn(btnTrans, skillId);
                    }
                }
                else
                {
                    EnableBtn(btnTrans);
                }
            }
            else
            {
                UnableBtn(btnTrans, skillId);
            }
        }
        else
        {
            if (m_numFactor.TryGetValue(skillId, out numFactor))
            {
                if (numFactor)
                {
                    EnableBtn(btnTrans);
                }
                else
                {
                    UnableBtn(btnTrans, skillId);
                }
            }
            else
            {
                EnableBtn(btnTrans);
            }
        }
    }

    /// <summary>
    /// Same reset as ChangeMap: cancels queued skill inputs and stops the held-button repeat.
    /// </summary>
    public void CoverSkillButton()
    {
        var blackboard = this.blackBoard;
        if (blackboard != null)
        {
            blackboard.CancelInputTypeAll(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        SetContinueUseSkillId(m_inValidSkillId);
    }

    public void ShowShareCD(uint skillId)
    {
    }

    private void HangUpModelChange(PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            ChangeHangUpShowState(owner as LocalPlayer);
        }
    }

    /// <summary>
    /// Shows the banner only when the player's controller is a PlayerController with a blackboard
    /// whose auto attack is on; turning it on also requests an immediate dismount. No player
    /// controller hides it.
    /// </summary>
    private void ChangeHangUpShowState(PelnoTra.LocalPlayer lp)
    {
        if(lp != null && lp.actionCmdController != null)
        {
            var controllor = lp.actionCmdController as PelnoTra.PlayerController;
            if(controllor != null && controllor.blackboard != null)
            {
                if (controllor.blackboard.autoAttack)
                {
                    lp.RequestMountDownImediately();
                    m_hangUpShow.SetActive(true);
                }
                else
                {
                    m_hangUpShow.SetActive(false);
                }
            }
        }
        else
        {
            m_hangUpShow.SetActive(false);
        }
    }

    /// <summary>
    /// Same toggle as the auto-fight button, so if auto attack is already on this turns it off.
    /// </summary>
    public void BeginAutoAttack()
    {
        OnClick_AutoFight(null);
    }

    /// <summary>
    /// Greys the button of a skill entering its wait cooldown, except the skill currently held,
    /// which keeps its tint.
    /// </summary>
    private void ResponseSetSkillWaitCD(uint skillId, PelnoTra.Character owner)
    {
        if (m_continueUseSkillId != skillId)
        {
            if (owner != null && owner.IsLocalPlayer())
            {
                Transform slotBtn = FindSlotBySkillId(skillId);
                UnableBtn(slotBtn, skillId);
            }
        }
    }

    /// <summary>
    /// Tints the button's Background sprite dark grey; EnableBtn restores white.
    /// </summary>
    private void UnableBtn(Transform slotBtn, uint skillId)
    {
        if (slotBtn != null)
        {
            UISprite sprite = slotBtn.Find("Background").GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.color = new Color(0.3f, 0.3f, 0.3f);
            }
        }
    }

    private void ResponseCancelSkillWaitCD(uint skillId, PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            CancelSlotWaitCDBySkillId(skillId);
        }
    }

    /// <summary>
    /// The wait cooldown is undone by recomputing the tint from the energy and count flags rather
    /// than forcing white.
    /// </summary>
    private void CancelSlotWaitCDBySkillId(uint skillId)
    {
        Transform slotBtn = FindSlotBySkillId(skillId);
        SetBtnState(skillId, slotBtn);
    }   

    private void EnableBtn(Transform slotBtn)
    {
        if (slotBtn != null)
        {
            UISprite sprite = slotBtn.Find("Background").GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.color = Color.white;
            }
        }
    }
    /// <summary>
    /// Parses each button's tag as an int and returns the first match, main slots before assist
    /// slots. Cleared slots hold "0", so asking for id 0 would match them.
    /// </summary>
    public Transform FindSlotBySkillId(uint skillId)
    {
        for (int i = 0; i < m_skillButtons.Length; i++)
        {
            var staffID = UICustomDataHolder.Get(m_skillButtons[i]).data;
            if (staffID != null)
            {
                var tag = staffID as string;
                int id = -1;
                if (int.TryParse(tag, out id))
                {
                    if (id == skillId)
                    {
                        return m_skillButtons[i].transform;
                    }
                }
            }
        }
        for (int i = 0; i < m_assitSkillButtons.Length; i++)
        {
            var staffID = UICustomDataHolder.Get(m_assitSkillButtons[i]).data;
            if (staffID != null)
            {
                var tag = staffID as string;
                int id = -1;
                if (int.TryParse(tag, out id))
                {
                    if (id == skillId)
                    {
                        return m_assitSkillButtons[i].transform;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Repeats the held skill. While an id is held, frame time accumulates until it exceeds
    /// m_continueUseSkillIntervalTime, then the skill is cast again and the timer restarts.
    /// </summary>
    public override void OnUpdate()
    {
        if (!hasLoaded)
        {
            return;
        }

        if (m_continueUseSkillId != 0 && m_durationTime > m_continueUseSkillIntervalTime)
        {
            if (WorldState.activeScene != null)
            {
                var player = WorldState.activeScene.GetLocalPlayer();
                if (player != null && player.skills != null)
                {
                    uint skillId = m_continueUseSkillId;
                    Transform slotBtn = null;
                    // The two sentinels map to the general attack and the transformed attack; only
                    // real skill ids look up their slot button.
                    if (m_continueUseSkillId == m_commonAttack)
                    {
                        skillId = player.skills.generalSkill.m_id;
                    }
                    else if (m_continueUseSkillId == m_commonTransAttack)
                    {
                        skillId = m_transAttackSkillID;
                    }
                    else
                    {
                        slotBtn = FindSlotBySkillId((uint)m_continueUseSkillId);
                    }

                    var skillData = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                    // Continuous skill types are not recast while the skill cache reports them as
                    // still playing; all other types are recast on every repeat.
                    if (skillData != null && (skillData.m_skillType == SkillType.ST_Continue || skillData.m_skillType == SkillType.ST_ContinueDelay))
                    {
                        if (player.skillCache == null || player.skillCache.IsSkillPlay(skillId) == false)
                        {
                            UseSkill(skillId, slotBtn);
                        }
                    }
                    else
                    {
                        UseSkill(skillId, slotBtn);
                    }
                }
            }

            m_durationTime = 0;
        }
        else if (m_continueUseSkillId != 0 && m_durationTime <= m_continueUseSkillIntervalTime + 1.0f)
        {
            m_durationTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Stores the held id that OnUpdate reads.
    /// </summary>
    private void SetContinueUseSkillId(uint value, bool first = true)
    {
        m_continueUseSkillId = value;
    }

    /// <summary>
    /// Casting also sets the blackboard's move-break flag, clears the begin flag of an unfinished
    /// hang-up wait, and clears the task manager's running data, so a manual skill interrupts those
    /// before player.skills.UseSkill runs.
    /// </summary>
    private void UseSkill(uint skillId, Transform slotBtn = null)
    {
        var scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer player = scene.GetLocalPlayer();
            if (player != null && player.skills != null)
            {
                var blackboard = LPersistentData.backboard;
                if (blackboard != null)
                {
                    if (!blackboard.IsWaitTimeHangOver)
                    {
                        blackboard.Write_WaitTimeHangOverBeginFlag(false);
                    }

                    blackboard.Write_MoveToBreakFlag(true);
                }

                TaskManager.GetInstance().ClearTaskRunningData();
                player.skills.UseSkill(skillId);
            }
        }
    }

    /// <summary>
    /// Finds the cooldown display for a skill that just started its cooldown: Unnormal 3 uses the
    /// unique-skill button and unloads its halo, Unnormal 2 searches the assist buttons, anything
    /// else searches the main slots by tag.
    /// </summary>
    private void SetCD(ulong code, int id)
    {
        ShowShareCD((uint)id);

        if (WorldState.activeScene != null)
        {
            var player = WorldState.activeScene.GetLocalPlayer();
            if (player != null && player.code == code)
            {
                SkillCDShow skillCD = null;
                var protoData = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
                if (protoData != null)
                {
                    if(protoData.m_baseData.Unnormal == 3 && m_changeWeaponModel != null)
                    {
                        skillCD = m_changeWeaponModel.RequireComponent<SkillCDShow>();
                        skillCD.isWakeSkillMainCD = true;
                        UnloadUniqueBtnVFX();
                    }
                    else
                    {
                        GameObject[] tempButtons = protoData.m_baseData.Unnormal == 2 ? m_assitSkillButtons : m_skillButtons;

                        for (int i = 0; i < tempButtons.Length; i++)
                        {
                            var staffID = UICustomDataHolder.Get(tempButtons[i]).data;
                            if (staffID != null)
                            {
                                var tag = staffID as string;
                                int tag2 = -1;
                                if (int.TryParse(tag, out tag2))
                                {
                                    if (tag2 == id)
                                    {
                                        skillCD = tempButtons[i].RequireComponent<SkillCDShow>();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (skillCD != null)
                    {
                        skillCD.SkillID = id;
                        skillCD.maxTime = SetMaxTime(protoData.m_cd, skillCD.maxTime, id);
                        double leftCD = 0;
                        // The player's own cooldown table wins; a non-negative remaining time
                        // there is shown and the method ends.
                        if (player.skills.skillCD.Contains(id))
                        {
                            leftCD = player.skills.GetSkillCD(id);
                            if (leftCD >= 0.0f)
                            {
                                skillCD.isCD = true;

                                if(!IsSpecialWeaponSkill(id))
                                {
                                    skillCD.skillCDRemainTime = leftCD;
                                }
                                return;
                            }
                        }
                        // Without a table entry, the full configured cooldown is shown when it is
                        // positive.
                        if (protoData.m_cd > 0.0f && skillCD != null)
                        {
                            if(!IsSpecialWeaponSkill(id))
                            {
                                skillCD.skillCDRemainTime = protoData.m_cd;
                            }
                            skillCD.isCD = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false for every id, so the guarded remaining-time writes in its callers always run.
    /// </summary>
    public static bool IsSpecialWeaponSkill(int id)
    {
        return false;
    }

    /// <summary>
    /// Hides every main button, resets its tag to "0" and hides its count label so stale skills
    /// vanish before UpdateSkillIcon refills the slots.
    /// </summary>
    private void ClearSlot()
    {
        if (m_skillButtons == null)
        {
            return;
        }
        for (int i = 0; i < m_skillButtons.Length; i++)
        {
            m_skillButtons[i].SetActive(false);
            UICustomDataHolder.Get(m_skillButtons[i]).data = "0";
            m_skillButtons[i].transform.Find("24_n_5").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reloads the slots only when the signal is about the local player.
    /// </summary>
    private void SkillSlotInfo(ulong code)
    {
        if (WorldState.activeScene != null)
        {
            var player = WorldState.activeScene.GetLocalPlayer();
            if (player != null && player.code == code)
            {
                SkillSlotLoad();
            }
        }
    }

    /// <summary>
    /// Before reloading the slots, a Switch refreshes the tint of the new skill and an Unload from
    /// a nonzero old index refreshes the removed skill, clearing any leftover wait-cooldown grey.
    /// </summary>
    private void SkillSlotChange(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID)
    {
        if (WorldState.activeScene != null)
        {
            var player = WorldState.activeScene.GetLocalPlayer();
            if (player != null && player.code == code)
            {
                if (mark == (uint)SkillSlotType.SlotType_Switch)
                {
                    CancelSkillBtnData(skillID);
                }
                else if (mark == (uint)SkillSlotType.SlotType_Unload && oldIndex != 0)
                {
                    CancelSkillBtnData(oldID);
                }

                SkillSlotLoad();
            }
        }
    }

    /// <summary>
    /// Only assist skills (Unnormal 2) react, re-running UpdateAssitSkill with the level carried by
    /// the signal.
    /// </summary>
    private void UpdateSkillInfo(ulong code, uint skillID, uint playerLevel)
    {
        if (WorldState.activeScene != null)
        {
            var player = WorldState.activeScene.GetLocalPlayer();
            if (player != null && player.code == code)
            {
                var cfgSkill = Database.Cfgskill.Get((int)skillID);
                if (cfgSkill == null)
                    return;
                if(cfgSkill.Unnormal == 2)
                   UpdateAssitSkill(playerLevel);
            }
        }
    }

    /// <summary>
    /// Clear first, then refill, so slots that lost their skill end up hidden.
    /// </summary>
    private void SkillSlotLoad()
    {
        ClearSlot();
        UpdateSkillIcon();
    }

    //技能使用
    private void ExchangeSkill(bool toSubtitude)
    {
        // Only the switch to the substitute set acts: it casts the first transform-skill slot, in
        // one-based order, that is filled and open, then stops. A false argument does nothing.
        Scene scene = null;
        if (toSubtitude)
        {
            if ((scene = WorldState.activeScene) != null)
            {
                LocalPlayer player = scene.GetLocalPlayer();
                if (player != null && player.skills != null)
                {
                    DataTable dataTable = player.skills.tranformSkill;
                    if (dataTable != null && m_skillButtons != null)
                    {
                        for (int i = 0; i < dataTable.GetArrayCount(); i++)
                        {
                            if (dataTable.Contains(i + 1) && player.skills.IsActiveSlotOpen((byte)(i + 1)))
                            {
                                uint skillId = dataTable.Get<SkillSlotInfo>(i + 1).m_skillID;
                                UseSkill(skillId);
                                return;
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Loads the halo only when none exists. The callback drops the load when no argument array
    /// comes back, and otherwise parents the effect under the fifth slot, scaled by 12 on the UI
    /// layer and queued relative to that slot's Background sprite.
    /// </summary>
    public void LoadUniqueBtnVFX()
    {
        if (wakeEffect == null)
        {
            SetUniqueVFXByCareer();

            VFXManager.Instance.LoadVFX<VFXffect>(m_VFXPath, true, delegate (VFXffect vfx_halo, object[] arrObj)
            {
                if (vfx_halo == null)
                    return;
                if (arrObj == null)
                {
                    VFXManager.Instance.Unload(vfx_halo);
                    return;
                }

                // Two loads can overlap while wakeEffect is still null, so an earlier halo is
                // unloaded before the new one is kept.
                if (wakeEffect != null)
                {
                    VFXManager.Instance.Unload(wakeEffect);
                    wakeEffect = null;
                }

                UnityUtils.SetLayerRecursively(vfx_halo.transform, LayerUtils.UI);
                vfx_halo.transform.SetParent((Transform)arrObj[0]);
                vfx_halo.transform.localPosition = Vector3.zero;
                vfx_halo.transform.localScale = Vector3.one * 12;
                wakeEffect = vfx_halo;


                UIVFXRenderQueue.SetUIVFXRenderQueue(wakeEffect, ((Transform)arrObj[0]).Find("Button/Background").GetComponent<UISprite>());
            },
            new object[] { m_skillTrans[4] });
        }
    }

    /// <summary>
    /// Picks the halo path from the player's base career; other careers leave m_VFXPath unchanged.
    /// </summary>
    private void SetUniqueVFXByCareer()
    {
        int career = Database.Cfgplayer_desc.GetBaseCareer(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
        if(career == (int)Career.Warrior)
        {
            m_VFXPath = "ui/vfx_25_93";
        }
        else if(career == (int)Career.Bravo)
        {
            m_VFXPath = "ui/vfx_25_89";
        }
        else if(career == (int)Career.Magician)
        {
            m_VFXPath = "ui/vfx_25_94";
        }

    }

    /// <summary>
    /// Returns whether a halo existed and was unloaded.
    /// </summary>
    public bool UnloadUniqueBtnVFX()
    {
        if (wakeEffect != null)
        {
            VFXManager.Instance.Unload(wakeEffect);
            wakeEffect = null;
            return true;
        }
        return false;
    }

    public SkillCDShow GetUniqueSkillCDShow()
    {
        return m_changeWeaponModel.RequireComponent<SkillCDShow>();
    }

    /// <summary>
    /// Set true by OnClick_UniqueSkill before it casts the unique skill; only this setter can set
    /// it back.
    /// </summary>
    public bool IsUseWakeSkill_Manual
    {
        set
        {
            isUseUniqueSkill = value;
        }
        get
        {
            return isUseUniqueSkill;
        }
    }

    /// <summary>
    /// Refreshes the unique-skill button and template from m_uniqueSkill, then decides whether the
    /// template is visible; the button itself is always left active.
    /// </summary>
    private void SetuniqueSkill()
    {
        
        // Open when the player's level has reached the skill's BaseLevel: with BaseLevel 30, level
        // 29 is closed and 30 is open. A missing skill or missing props count as closed.
        bool isSkillOpen = LPersistentData.props != null && m_uniqueSkill != null && !(m_uniqueSkill.m_baseData.BaseLevel > LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level));
        if (isSkillOpen)
        {
            LoadUniqueBtnVFX();
            UISprite sprite = m_skillTrans[4].FindChild("Button/Background").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, sprite, m_uniqueSkill.m_baseData.SkillIcon.ToString());

            sprite = m_skillTrans[4].FindChild("Button/Foreground").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, sprite, m_uniqueSkill.m_baseData.SkillIcon.ToString());

            UISprite wake = m_wakeTemp.transform.FindChild("Background").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, wake, m_uniqueSkill.m_baseData.SkillIcon.ToString());
            wake = m_wakeTemp.transform.FindChild("Foreground").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, wake, m_uniqueSkill.m_baseData.SkillIcon.ToString());

            Singleton<VFXManager>.Instance.PreloadPrefab(m_uniqueSkill.m_baseData.SkillAttackSfx, true);
        }
        bool inDailyMaterial = false;
        if(WorldState.activeScene != null)
        {
            Database.Cfgmapsetting mapSetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if(mapSetting != null)
            {
                inDailyMaterial = Daily.DailyManager.Instance.IsWeaponMaterialMap(mapSetting);
            }
        }
        
        // The template shows only when the skill is open and the current map is a weapon-material
        // map.
        m_wakeTemp.SetActive(isSkillOpen&&inDailyMaterial);
        m_changeWeaponModel.SetActive(true);
    }

    /// <summary>
    /// Tags the button with the skill id, sets its icons, shows it and, when needCd is set, syncs
    /// its cooldown display with the player's cooldown table.
    /// </summary>
    private void ChangeSkillIcon(uint id, GameObject skillButton, bool needCd = true)
    {
        List<UISprite> sprites = new List<UISprite>();
        UISprite fore = skillButton.transform.Find("Background").GetComponent<UISprite>();
        UISprite back = skillButton.transform.Find("Foreground").GetComponent<UISprite>();
        if (fore != null)
        {
            sprites.Add(fore);
        }
        if (back != null)
        {
            sprites.Add(back);
        }
        var skillForSetting = Singleton<SkillManager>.Instance.GetSkillProto(id);
        UICustomDataHolder.Get(skillButton).data = id.ToString();
        // The unique skill's icons are not set here; SetuniqueSkill sets them, and only once the
        // skill is open.
        if (m_uniqueSkill == null || m_uniqueSkill.m_baseData.SkillID != id)
        {
            for (int i = 0; i < sprites.Count; ++i)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, sprites[i], skillForSetting.m_baseData.SkillIcon.ToString());
            }
        }

        if (skillButton == m_changeWeaponModel)
        {
            SetuniqueSkill();
        }
        else
        {
            skillButton.SetActive(true);
        }
        if (!needCd)
        {
            return;
        }
        
        SkillCDShow skillCD = skillButton.RequireComponent<SkillCDShow>();
        skillCD.maxTime = SetMaxTime(skillForSetting.m_cd, skillCD.maxTime, (int)id);
        //冷却时间显示修改判断玩家技能是否正在cd
        LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
        // A table entry with a non-negative remaining time shows the cooldown truncated to whole
        // seconds; a negative one clears it. Without an entry the display is left as it was.
        if (player != null && player.skills.skillCD.Contains((int)id))
        {
            double cd = SetRemainTime(player.skills.GetSkillCD((int)id),skillCD.skillCDRemainTime, (int)id);
            if (cd >= 0.0f)
            {
                SkillCDShow skill = skillButton.RequireComponent<SkillCDShow>();

                if (skill != null)
                {
                    skill.isCD = true;

                    if(!IsSpecialWeaponSkill((int)id))
                        skill.skillCDRemainTime = (int)cd;
                }
            }
            else
            {
                SkillCDShow skill = skillButton.RequireComponent<SkillCDShow>();
                if (skill != null)
                {
                    if(!IsSpecialWeaponSkill((int)id))
                    {
                        skill.isCD = false;
                        skill.skillCDRemainTime = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// In weapon-material maps, for a skill in the first column of soulactivity_skillopposite, a
    /// new remaining time of 0 keeps the current positive value; e.g. current 6.5 and new 0 yields
    /// 6.5. Everywhere else the new value is returned.
    /// </summary>
    private double SetRemainTime(double cd, double currentCD, int id)
    {
        if(WorldState.activeScene != null)
        {
            Database.Cfgmapsetting mapInfo = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if(mapInfo != null && Daily.DailyManager.Instance.IsWeaponMaterialMap(mapInfo))
            {
                int[][] skillOppsite = Database.Cfgglobalsetup.soulactivity_skillopposite;
                for(int i = 0;i<skillOppsite.Length;i++)
                {
                    if(skillOppsite[i][0] == id && currentCD > 0 && cd == 0)
                    {
                        return currentCD;
                    }
                }
            }
        }
        return cd;
    }

    /// <summary>
    /// Same rule for the maximum time, but a skill in either column of a row qualifies. With a
    /// current maximum of 8 and a new value of 0 the result stays 8; outside those maps the new
    /// value is returned.
    /// </summary>
    private double SetMaxTime(double maxTime, double currentMaxTime, int id)
    {
        if (WorldState.activeScene != null)
        {
            Database.Cfgmapsetting mapInfo = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (mapInfo != null && Daily.DailyManager.Instance.IsWeaponMaterialMap(mapInfo))
            {
                int[][] skillOppsite = Database.Cfgglobalsetup.soulactivity_skillopposite;
                for (int i = 0; i < skillOppsite.Length; i++)
                {
                    if (skillOppsite[i][0] == id || skillOppsite[i][1] == id)
                    {
                        if (currentMaxTime > 0 && maxTime == 0)
                        {
                            return currentMaxTime;
                        }
                    }
                }
            }
        }
        return maxTime;
    }

    /// <summary>
    /// Fills the main slots from the player's initiative table, then the unique-skill button, then
    /// the assist buttons. Callers clear the slots first when skills may have been removed.
    /// </summary>
    private void UpdateSkillIcon()
    {
        if (WorldState.activeScene != null)
        {
            var localPalyer = WorldState.activeScene.GetLocalPlayer();
            if ( localPalyer != null)
            {
                var dataTable = localPalyer.skills.initiative;
                if (dataTable != null && m_skillButtons != null)
                {
                    // Table keys are one-based, so key i+1 fills m_skillButtons[i]; a slot is
                    // filled only if it is open and the player knows the skill.
                    for (int i = 0; i < dataTable.GetArrayCount(); i++)
                    {
                        if (dataTable.Contains(i + 1) && localPalyer.skills.IsActiveSlotOpen((byte)(i + 1)))
                        {
                            uint skillId = dataTable.Get<SkillSlotInfo>(i + 1).m_skillID;
                            if (localPalyer.skills.Contains(skillId))
                            {
                                SetSkillBtnData(m_skillButtons[i], skillId);
                            }
                        }
                    }
                }

                if (m_changeWeaponModel != null && m_uniqueSkill != null)
                {
                    UICustomDataHolder.Get(m_changeWeaponModel).data = m_uniqueSkill.m_baseData.SkillID.ToString();
                    SkillCDShow skillCD = m_changeWeaponModel.RequireComponent<SkillCDShow>();
                    skillCD.maxTime = SetMaxTime(m_uniqueSkill.m_cd, skillCD.maxTime, m_uniqueSkill.m_baseData.SkillID);
                    ChangeSkillIcon((uint)m_uniqueSkill.m_baseData.SkillID, m_changeWeaponModel);
                }
                UpdateAssitSkill();
            }
        }
    }

    /// <summary>
    /// Hides every assist node, then shows each one whose base level the player has reached. A
    /// playerLevel of 0 means read the stored level instead.
    /// </summary>
    private void UpdateAssitSkill(uint playerLevel = 0) 
    {
        int level = (int)(playerLevel == 0 ?LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level):(int)playerLevel);

        for (int j = 0; j < m_assitSkillTrans.Length; j++)
        {
            if(m_assitSkillTrans[j] != null)
                m_assitSkillTrans[j].gameObject.SetActive(false);
        }

        for (int i = 0; i < assistSkills.Count; i++)
        {
            if (i < m_assitSkillTrans.Length)
            {
                if (m_assitSkillTrans[i] != null && assistSkills[i].m_baseLevel <= level)
                    m_assitSkillTrans[i].gameObject.SetActive(true);
                // The button is bound even when its node stays hidden, so its tag and icons are
                // ready once the level is reached.
                SetSkillBtnData(m_assitSkillButtons[i], assistSkills[i].m_skillID);
            }
        }
    }

    /// <summary>
    /// Skills are usable only when the player's showSkillIcon flag is set and the
    /// __EquipmentIDBegin property is nonzero; missing skills or props give false.
    /// </summary>
    bool UpdateSkillOpenCondition(PelnoTra.LocalPlayer localPlayer)
    {

        if (localPlayer != null && localPlayer.skills != null && localPlayer.props != null)
        {
            bool canUseSkill = localPlayer.skills.getShowSkillIcon && localPlayer.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin) != 0;
            return canUseSkill;
        }
        return false;
    }

    /// <summary>
    /// Recomputes every slot lock from the player-wide condition and each slot's open state; slot 5
    /// is moved off or on screen instead of relying on its lock node alone.
    /// </summary>
    public void ChangeSkillLock()
    {
        PelnoTra.LocalPlayer localPlayer = WorldState.activeScene==null?null:WorldState.activeScene.GetLocalPlayer();
        if(localPlayer == null)
        {
            return;
        }
        
        bool isOpen = UpdateSkillOpenCondition(localPlayer);
        for (int i = 0; i < m_skillTrans.Length; i++)
        {
            // Locked if the pad as a whole is closed or this one-based slot is not open; for
            // example, with the pad open and slot 3 closed, only index 2 shows its lock.
            bool showLockNode = (!isOpen || localPlayer.skills.IsActiveSlotOpen((byte)(i + 1)) == false);
            if (m_skillLockNodes[i] != null)
            {
                m_skillLockNodes[i].SetActive(showLockNode);
            }
            if(i == 4 && m_skillTrans[i] != null)
            {
                m_skillTrans[i].localPosition = !showLockNode?skill_4ShowPos:skill_4HidePos;
            }
        }
    }

    /// <summary>
    /// Draws the skill's icons under skillTrans and toggles its Lock child. A locked entry explains
    /// on click why it is locked; an unlocked one becomes a pressable skill button tagged with the
    /// id. The unique skill is skipped.
    /// </summary>
    private void InitSkillLock(uint id, Transform skillTrans, bool asLock = true)
    {
        if(m_uniqueSkill != null && m_uniqueSkill.m_baseData.SkillID == id)
        {
            return;
        }
        var skillForSetting = Singleton<SkillManager>.Instance.GetSkillProto(id);

        UISprite sprite =  skillTrans.Find("Background").GetComponent<UISprite>();
        UIResourPath.SetAllIcon(ResourceType.Skill, sprite, skillForSetting.m_baseData.SkillIcon.ToString());
        sprite = skillTrans.Find("Foreground").GetComponent<UISprite>();
        UIResourPath.SetAllIcon(ResourceType.Skill, sprite, skillForSetting.m_baseData.SkillIcon.ToString());

        GameObject go = skillTrans.Find("Lock").gameObject;
        go.SetActive(asLock);
        if (asLock == true)
        {
            UIEventListener lockBtn = UIEventListener.Get(go);
            // Handlers are assigned rather than added, so calling this again for the same node
            // replaces the previous handler instead of stacking.
            lockBtn.onClick = OnClick_SkillLock;
            lockBtn.parameter = skillForSetting;
        }
        else
        {
            UIEventListener btn = UIEventListener.Get(skillTrans.gameObject);
            Common.UICustomDataHolder.Get(skillTrans.gameObject).data = id.ToString();
            btn.onPress = OnClick_Skill;
        }
    }

    //变身期间技能替换
    public void SetSkillLockForTransToUse(bool setUse, List<uint> skillIDs = null)
    {
        // With setUse false, every slot is shown again and the normal attack sprite replaces the
        // transformed attack. With setUse true and a non-empty list, the first id becomes the
        // transformed attack and the rest go into the slots.
        GameObject buff_go = m_attackTrs.Find("TransBuffAttack").gameObject;
        if(!setUse)
        {
            //恢复原始技能栏
            for (int i = 0; i < m_skillButtons.Length; i++)
            {
                m_skillButtons[i].transform.parent.gameObject.SetActive(true);
            }

            m_attackTrs.GetComponent<UISprite>().enabled = true;
            buff_go.SetActive(false);
            return;
        }

        if (skillIDs == null || skillIDs.Count == 0)
            return;
        
        //露出buff普攻
        m_attackTrs.GetComponent<UISprite>().enabled = false;
        buff_go.SetActive(true);
        m_transAttackSkillID = skillIDs[0];
        UIEventListener.Get(buff_go).onPress = OnClick_TransAttack;

        // Removes the first id from the caller's own list, so the caller sees the list shortened.
        skillIDs.RemoveAt(0);

       
        //激活变身期间技能
        for (int i = 0; i < m_skillButtons.Length; i++)
        {
            // Ids fill slots in order and extra slots are hidden: for [A, B, C], A becomes the
            // attack, B goes to slot 0, C to slot 1, and slots 2 to 4 are hidden.
            if(i < skillIDs.Count)
            {
                m_skillTrans[i].gameObject.SetActive(true);
                m_skillLockNodes[i].SetActive(true);
                InitSkillLock(skillIDs[i], m_skillLockNodes[i].transform,false);
            }
            else
            {
                m_skillTrans[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Rebuilds the career skill lists from the local player's current career.
    /// </summary>
    void CareerCfgSkill(LocalPlayer localPlayer)
    {
        Career career = localPlayer.GetProp_Career();
        addSkilllist(career);
    }

    /// <summary>
    /// A career with no shown skills leaves the previous lists untouched. Otherwise both lists are
    /// cleared and refilled by m_unNormal and base level; skills at base level 1 go into neither
    /// list.
    /// </summary>
    void addSkilllist(Career career)
    {
        List<SkillProtoShow> skillProtoShows = Singleton<SkillPanelLogic>.Instance.GetSkillProtoShowByCareer((int)career);
        if (skillProtoShows == null)
        {
            return;
        }
        assistSkills.Clear();
        m_skillId.Clear();
        for (int i = 0; i < skillProtoShows.Count; i++)
        {
            if (skillProtoShows[i].m_unNormal == 3)
            {
                m_uniqueSkill = Singleton<SkillManager>.Instance.GetSkillProto(skillProtoShows[i].m_skillID);
            }
            else if (skillProtoShows[i].m_baseLevel > 1 && skillProtoShows[i].m_unNormal == 0)
            {
                m_skillId.Add(skillProtoShows[i].m_skillID);
            }
            else if (skillProtoShows[i].m_baseLevel > 1 && skillProtoShows[i].m_unNormal == 2)
            {
                //附加技能
                assistSkills.Add(skillProtoShows[i]);
            }
        }

        // The unique skill is appended last, after the ordinary skills.
        if(m_uniqueSkill != null)
        {
            m_skillId.Add((uint)m_uniqueSkill.m_baseData.SkillID);
        }
    }
    /// <summary>
    /// Binds a skill the player knows to a button in order: icon and cooldown, stored count, energy
    /// flag, then the combined tint. Id 0 or an unknown skill leaves the button as it was.
    /// </summary>
    void SetSkillBtnData(GameObject btn, uint skillId, bool needCd = true)
    {
        if (btn != null && skillId != 0)
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                LocalPlayer localPlayer = scene.GetLocalPlayer();
                if ( localPlayer != null&& localPlayer.skills.Contains(skillId))
                {
                    ChangeSkillIcon(skillId, btn, needCd);
                    SetSaveNumberShow(skillId);
                    SetSpShow(btn);
                    SetBtnState(skillId, btn.transform);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the tint of the removed or switched skill's button.
    /// </summary>
    private void CancelSkillBtnData(uint skillID)
    {
        CancelSlotWaitCDBySkillId(skillID);
    }

    private void SetSaveNumberShowAck(uint skillId, PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            SetSaveNumberShow(skillId);
        }
    }

    /// <summary>
    /// Only skills with a limited stored-use count that sit in a slot show their count label; the
    /// count also sets the per-skill count flag and retints the button.
    /// </summary>
    private void SetSaveNumberShow(uint skillId)
    {
        Transform skillBtn = FindSlotBySkillId(skillId);
        if (Singleton<SkillManager>.Instance.IsSkillNumberLimit(skillId) && skillBtn != null )
        {
            var skillSaveLabel = skillBtn.Find("24_n_5").GetComponent<UILabel>();
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                LocalPlayer player = scene.GetLocalPlayer();
                if (skillSaveLabel != null && player != null && player.skills != null)
                {
                    int skillSaveNumber = player.skills.GetSkillSaveNumber(skillId);
                    skillSaveLabel.text = skillSaveNumber.ToString();
                    skillSaveLabel.gameObject.SetActive(true);
                    if (!m_numFactor.ContainsKey(skillId))
                    {
                        m_numFactor.Add(skillId, true);
                    }
                    if (skillSaveNumber > 0)
                    {
                        m_numFactor[skillId] = true;
                    }
                    else
                    {
                        m_numFactor[skillId] = false;
                    }
                    SetBtnState(skillId, skillBtn);
                }
            }
        }
    }

    /// <summary>
    /// Hides the count label of a count-limited skill that sits in a slot.
    /// </summary>
    private void SetSaveNumberHidden(uint skillId)
    {
        Transform skillBtn = FindSlotBySkillId(skillId);
        if (Singleton<SkillManager>.Instance.IsSkillNumberLimit(skillId) && skillBtn != null)
        {
            skillBtn.Find("24_n_5").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Enables or disables the joystick by resizing its sphere collider: 150 when touchable, 0
    /// otherwise.
    /// </summary>
    public void SetJoyCanTouch(bool isCanTouch)
    {
        float radius = 0;
        if (isCanTouch)
        {
            radius = 150;
        }
        else
        {
            radius = 0;
        }
        float radius2 = radius;
        var controlPad = rootTransform.gameObject;
        if (controlPad != null)
        {
            var direction = controlPad.transform.FindChild("ControlPad_LB_Anchor/Offset/DirectionBackground").gameObject;
            if (direction != null)
            {
                var controller = direction.GetComponent<SphereCollider>();
                if (controller != null)
                {
                    controller.radius = radius2;
                }
            }
        }
    }

    #region 事件响应
    /// <summary>
    /// On press it queues a skill input, reads the id from the button's tag, marks it as held for
    /// OnUpdate, requests a dismount and casts. On release it cancels the input, clears the held id
    /// and restarts the repeat timer.
    /// </summary>
    void OnClick_Skill(GameObject go, bool isPress)
    {
        PelnoTra.LocalPlayer localPlayer = null;
        uint skillId = 0;

        // Presses on a button whose UIButtonScale is disabled are ignored entirely, including
        // releases.
        if(!go.GetComponent<UIButtonScale>().enabled)
        {
            return;
        }

        var blackboard = this.blackBoard;
        if (blackboard != null)
        {
            if (isPress)
            {
                blackboard.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
                SkillCDShow skillCD = go.RequireComponent<SkillCDShow>();

                uint.TryParse(UICustomDataHolder.Get(go).data as string, out skillId);
                SetContinueUseSkillId(skillId);
                var activeScene = WorldState.activeScene;
                if (activeScene != null)
                {
                    localPlayer = activeScene.GetLocalPlayer();
                    if (localPlayer != null)
                    {
                        localPlayer.RequestMountDownImediately();
                    }
                }

                UseSkill(skillId, go.transform);
            }
            else
            {
                blackboard.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
                SetContinueUseSkillId(m_inValidSkillId);
                m_durationTime = 0;
            }

            // The action callback receives the parsed id on press; on release the id is never
            // parsed, so it receives 0.
            if (controlInput != null && controlInput.onActionButton != null)
            {
                controlInput.onActionButton((int)skillId, isPress);
            }
        }
    }

    void OnClick_Dash(GameObject go)
    {
        PelnoTra.FSM.Dash.DashLogic.OnSlashSucc_Dash(go);
    }

    /// <summary>
    /// Holds the normal attack sentinel, so OnUpdate keeps casting the current general skill until
    /// release.
    /// </summary>
    void OnClick_Attack(GameObject go, bool isPress)
    {
        var scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }

        PelnoTra.PlayerBT.Blackboard blackboard = blackBoard;
        if (isPress)
        {
            if (blackboard != null)
            {
                blackboard.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            SetContinueUseSkillId(m_commonAttack, isPress);

            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            if (player != null && player.skills != null)
            {
                player.RequestMountDownImediately();
                UseSkill(player.skills.generalSkill.m_id);
            }
        }
        else
        {
            if (blackboard != null)
            {
                blackboard.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            SetContinueUseSkillId(m_inValidSkillId, isPress);
        }
    }
    /// <summary>
    /// Same as OnClick_Attack, but casts and repeats m_transAttackSkillID through its own sentinel.
    /// </summary>
    void OnClick_TransAttack(GameObject go, bool isPress)
    {
        var scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }

        PelnoTra.PlayerBT.Blackboard blackboard = blackBoard;
        if (isPress)
        {
            if (blackboard != null)
            {
                blackboard.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            SetContinueUseSkillId(m_commonTransAttack, isPress);

            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            if (player != null && player.skills != null)
            {
                player.RequestMountDownImediately();
                UseSkill(m_transAttackSkillID);
            }
        }
        else
        {
            if (blackboard != null)
            {
                blackboard.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            SetContinueUseSkillId(m_inValidSkillId, isPress);
        }
    }

   
    /// <summary>
    /// Release only cancels the queued input. A press is refused with a prompt while the player is
    /// mounted or mounting, and while the unique skill is cooling; otherwise the manual flag is set
    /// and the skill cast. The held repeat is not used here.
    /// </summary>
    void OnClick_UniqueSkill(GameObject go, bool isPress)
    {
        var blackboard = this.blackBoard;
        if (!isPress)
        {
            if (blackboard != null)
            {
                blackboard.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            return;
        }

        if (blackboard != null)
        {
            blackboard.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }

        var scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer player = scene.GetLocalPlayer();
            if (player != null)
            {
                if (player.mounted)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.TransformModelFaild_LPMounted), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                if(player.mountState == TMountState.Upping)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.transform_error_in_mounting), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                if (m_uniqueSkill != null)
                {
                    if (player.skills != null && !player.skills.IsSkillInCD(m_uniqueSkill.m_baseData.SkillID))
                    {
                        isUseUniqueSkill = true;
                        UseSkill((uint)m_uniqueSkill.m_baseData.SkillID);
                    }
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.skill_inCoolDown), null, null, 0, MsgPriority.Low, true, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles auto attack for a living player with a PlayerController. The controller is stopped
    /// and cleared and the current position locked in both directions; turning on may first require
    /// a dismount.
    /// </summary>
    void OnClick_AutoFight(GameObject go)
    {
        if (WorldState.activeScene != null)
        {
            var lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if(lp.IsDead())
                {
                    return;
                }
                else if (lp.actionCmdController != null)
                {
                    var lc = lp.actionCmdController as PelnoTra.PlayerController;
                    if (lc != null && lc.blackboard != null)
                    {
                        var backboard = lc.blackboard;
                        backboard.Clean_AllAutoMissFlag();
                        lc.StopAction();

                        lc.Clear();
                        backboard.lockedPostion = lp.position;
                        if (backboard.autoAttack)
                        {
                            backboard.Erase_AutoAttack();
                        }
                        else
                        {
                            if (lp.mounted)
                            {
                                // In fsm state 23 the dismount waits for the player's confirmation
                                // in a dialog; otherwise a player in the Mounted state dismounts
                                // at once, and in any other mount state auto attack starts
                                // directly.
                                if (lp.fsm.GetCurrentState().GetId() == 23)
                                {
                                    ButtonInformation btnClick = new ButtonInformation();
                                    btnClick.buttonName = TextManager.Instance.GetTextConfirm();
                                    btnClick.buttonFunc = () => {
                                        //下坐骑
                                        if (lc != null && lc.isFreezed != true)
                                        {
                                            lp.mountState = PelnoTra.TMountState.Downing;
                                            var msg = new U2GS_OffMountPet();
                                            Networker.Instance.SendMessage(msg);
                                            StartAutoAttck();
                                        }  
                                        };
                                    ButtonInformation btnCancel = new ButtonInformation();
                                    btnCancel.buttonName = TextManager.Instance.GetTextCancel();
                                    string str = "";
                                    str = Locale.TextManager.GetText_S(Locale.TextDef.mount_futali_text1);

                                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnClick, btnCancel, 0, MsgPriority.Low, true, true);
                                }
                                else
                                {
                                    //下坐骑
                                    if (lp.mountState == PelnoTra.TMountState.Mounted)
                                    {
                                        if (lc != null && lc.isFreezed != true)
                                        {
                                            lp.mountState = PelnoTra.TMountState.Downing;
                                            var msg = new U2GS_OffMountPet();
                                            Networker.Instance.SendMessage(msg);
                                            StartAutoAttck();
                                        }   
                                    }
                                    else
                                    {
                                        StartAutoAttck();
                                    }
                                 }  
                            }
                            else
                            {
                                StartAutoAttck();
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Expects an active scene, a local player and a PlayerController with a blackboard;
    /// OnClick_AutoFight checks these before reaching it.
    /// </summary>
    void StartAutoAttck()
    {
         
        var lp = WorldState.activeScene.GetLocalPlayer();
        var lc = lp.actionCmdController as PelnoTra.PlayerController;
        var backboard = lc.blackboard;

        // Under the scale buff the player is asked to confirm removal of the scale buff before auto-battle
        // can start.
        if (lp.pfsm.IsExistState((uint)RoleState.BuffScale))
        {
            //demon 状态打断非战斗挂机
            ButtonInformation btnClick = new ButtonInformation();
            btnClick.buttonName = TextManager.Instance.GetTextConfirm();
            btnClick.buttonFunc = () => {
                var msgDel = new U2GS_DelBuff();
                msgDel.m_code = lp.code;

                // The buff id comes from the player's scale buff entry, which is looked up again
                // when the player confirms.
                msgDel.m_buffID = (uint)lp.buffCache.FindBuffByType(PelnoTra.BuffEffectType.BuffEffectScale).m_id;
                Networker.Instance.SendMessage(msgDel);
                LPersistentData.isAutoAttackGuideOver = true;
                backboard.Write_AutoAttack();
            };
            ButtonInformation btnCancel = new ButtonInformation();
            btnCancel.buttonName = TextManager.Instance.GetTextCancel();
            btnCancel.buttonFunc = () => { };
            string str = "";
            str = Locale.TextManager.GetText_S(Locale.TextDef.distortion_skill_text);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnClick, btnCancel, 0, MsgPriority.Low, true, true);
        }
        else
        {
            LPersistentData.isAutoAttackGuideOver = true;
            backboard.Write_AutoAttack();
        }
    }

    /// <summary>
    /// Explains a locked skill with the first matching reason: level below the skill's BaseLevel
    /// (with that level in the text), then the showSkillIcon flag, then a task-transform buff, and
    /// otherwise the goods_noDress text.
    /// </summary>
    void OnClick_SkillLock(GameObject go)
    {
        SkillProtoClient skillForSetting = UIEventListener.Get(go).parameter as SkillProtoClient;
        LocalPlayer player = LPersistentData.localPlayer;
        if (skillForSetting == null || player == null)
        {
            return;
        }
        if (WorldState.activeScene.GetLocalPlayer().GetProp_Level() < skillForSetting.m_baseData.BaseLevel)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.G_1), skillForSetting.m_baseData.BaseLevel), null, null, 0, MsgPriority.Low, true, true);
        }else if (player.skills.getShowSkillIcon)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skill_unlocktext1)), null, null, 0, MsgPriority.Low, true, true);
        }else if (player.buffCache.FindBuffByType(PelnoTra.BuffEffectType.BuffEffectTaskTransform) != null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.distortion_skill_forbidden)), null, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.goods_noDress)), null, null, 0, MsgPriority.Low, true, true);
        }
    }
    #endregion

    /// <summary>
    /// Adds one ring under the button's parent at depth 12 and size 90 by 90, and registers it
    /// under the slot index; a slot that already has a ring is left alone.
    /// </summary>
    private void PlayBtnEffect(byte slotIndex, GameObject go)
    {
        if (m_controlPadSlotPrefabs != null && m_controlPadSlotPrefabs.ContainsKey(slotIndex))
        {
            return;
        }

        if (go != null)
        {
            Transform parentTs = go.transform.parent;
            if (parentTs != null && m_controlPadSlotPrefabs != null && m_controlPadSlotIndex != null)
            {
                GameObject tempGo = null;

                if (!m_controlPadSlotPrefabs.TryGetValue(slotIndex, out tempGo))
                {
                    GameObject vfxGO = UIBtnEffectTool.Instance.AddSkillRingAsChild(parentTs.gameObject, SkillEffectDepth, new Vector2(90, 90));

                    if (vfxGO != null)
                    {
                        m_controlPadSlotPrefabs.Add((byte)slotIndex, vfxGO);
                        m_controlPadSlotIndex.Add(slotIndex);
                    }
                }
                else if (tempGo != null)
                {
                    tempGo.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Releases the cached ring prefab and destroys every registered ring, then empties both
    /// registries so the next PlayBtnEffect creates fresh ones.
    /// </summary>
    private void StopAllVfx_Ver2()
    {
        if (m_cacheSkillRingVFXPrefab != null)
        {
            m_cacheSkillRingVFXPrefab.Release();
            m_cacheSkillRingVFXPrefab = null;
        }

        if (m_controlPadSlotPrefabs != null && m_controlPadSlotIndex != null)
        {
            GameObject tempGO = null;
            m_controlPadSlotIndex.ForEach((_index) =>
            {
                if (m_controlPadSlotPrefabs.TryGetValue(_index, out tempGO) && tempGO != null)
                {
                    Destroy(tempGO);
                }
            });

            m_controlPadSlotPrefabs.Clear();
            m_controlPadSlotIndex.Clear();
        }
    }

    /// <summary>
    /// Destroys one slot's ring if it exists and removes the index from both registries either way.
    /// </summary>
    private void StopSkillSlotBtnEffect(byte index)
    {
        if (m_controlPadSlotPrefabs != null && m_controlPadSlotIndex != null)
        {
            GameObject tempGO;

            if (m_controlPadSlotPrefabs.TryGetValue(index, out tempGO) && tempGO != null)
            {
                Destroy(tempGO);
            }

            m_controlPadSlotPrefabs.Remove(index);
            m_controlPadSlotIndex.Remove(index);
        }
    }

    /// <summary>
    /// Closes the main panel's bottom-left menu if it is showing, then reports the preparation as
    /// done.
    /// </summary>
    void GuideSys.IGuideActionLayer.PreGuideAction()
    {
        MainPanel ui = UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (ui != null && ui.m_isShowSystem)
            ui.CloseBottomLeftFunc(false);
        ((GuideSys.IGuideActionLayer)this).PreGuideActionDone = true;
        
    }
    void GuideSys.IGuideActionLayer.AfterGuideAction()
    {
    }

    /// <summary>
    /// Guide steps on this panel can never be skipped.
    /// </summary>
    bool GuideSys.IGuideActionLayer.CouldBeSkip(UnityEngine.GameObject uiTarget)
    {
        return false;
    }
    bool? GuideSys.IGuideActionLayer.PreGuideActionDone { get; set; }
}
