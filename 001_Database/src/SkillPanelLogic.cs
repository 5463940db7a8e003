/*
 * Builds the skill lists that the skill panel shows, keeps a per-skill "new" mark that drives the
 * skill red point, and sends equip and unequip slot requests to the server. The list properties
 * collect display records from SkillManager's prototypes for the player's career, drop hidden and
 * disabled entries, split them into active, passive or transform sets, fill the number
 * placeholders in each description and sort by base level. Skill marks live in m_skillMark:
 * level-up events create them, and they are saved to and read back from PlayerPrefs under a key
 * made from the role ID and the skill ID. Reading the marks needs the local player's skill table
 * to be filled, so it is retried from Initialize and from the skill-list signal until it succeeds.
 * The game-signal and network-message subscriptions are paired with their teardown methods, which
 * must run on leaving the game so handlers are not attached twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;
using Database;
using Network.Messages;
using Locale;
using System.Text;
using System.Reflection;
using Network;
using Common;
using GameManager = Common.GameManager;

class SkillPanelLogic : Singleton<SkillPanelLogic>
{
    /// <summary>
    /// Slot prefab cache keyed by a byte slot id; this class only reads it through slotPrefabs and
    /// empties it in ClearData.
    /// </summary>
    Dictionary<byte, GameObject> m_slotPrefabs = new Dictionary<byte, GameObject>();
    /// <summary>
    /// Skill IDs of transform skills, with no duplicates; FindTransformSkill turns each into a
    /// display record.
    /// </summary>
    List<uint> m_transformSkillList = new List<uint>();
    /// <summary>
    /// Per-skill new marks: newMark of -1 means new, and SetSkillMaskOld sets it to 1. AddSkillMask
    /// keeps object references unique, and the level-up path keeps IDs unique by checking
    /// GetSkillMask first.
    /// </summary>
    List<SkillMark> m_skillMark = new List<SkillMark>();
    /// <summary>
    /// Public flag that AttributeChange clears whenever the local player's skill points change.
    /// </summary>
    public bool m_skillPanelOpened = false;
    /// <summary>
    /// True once the marks have been loaded from PlayerPrefs; it stays false while the player's
    /// skill table is empty, so the read is tried again later.
    /// </summary>
    private bool m_readSkillMark = false;
    /// <summary>
    /// Index of the first SkillMark field that AssignField fills. Field 0 is skipped because
    /// BuildString leaves out skillID, so field i reads saved value i - 1.
    /// </summary>
    int readPrefsBeginIndex = 1;

    public delegate void WeaponChanged(int equipID);
    public delegate void SkillUpCallBack(GS2U_SkillInfo msg);
    public delegate void ResetSkillPointCallBack();
    public delegate void EquipSkillCallBack(uint index, uint oldIndex, uint oldID, uint skillID);

    //怪物神兵武器切换事件
    public WeaponChanged OnWeaponChange;
    public SkillUpCallBack OnSkillUp;
    public ResetSkillPointCallBack OnResetSkillPoint;
    public EquipSkillCallBack OnEquipSkill;

    private NetMessageReg m_msgReg = null;

    /// <summary>
    /// Same dictionary instance as m_slotPrefabs, so callers that change it change this class's
    /// cache.
    /// </summary>
    public Dictionary<byte, GameObject> slotPrefabs
    {
        get { return m_slotPrefabs; }
    }

    /// <summary>
    /// Rebuilt on every get: active skills for the local player's career, with descriptions filled
    /// in and ordered by base level. It is empty when there is no active scene or local player.
    /// </summary>
    public List<SkillProtoShow> skillActive
    {
        get
        {
            List<SkillProtoShow> skillProList = FindActiveSkill();
            if (skillProList != null)
            {
                // FindActiveSkill never returns null, but the check is kept so the steps are
                // skipped safely if that changes.
                skillProList.TrimExcess();
                // Safe to do in place because each call builds new SkillProtoShow objects, so a
                // description is never substituted twice.
                ReplaceDesc(skillProList);
                skillProList.Sort(SortByBaseLevel);
            }

            return skillProList;
        }
    }

    /// <summary>
    /// Same as skillActive but for an explicit career, so it works without a local player. Through
    /// FindJobAndSkill(type, career) it also drops skills whose Unnormal is 1.
    /// </summary>
    public List<SkillProtoShow> GetSkillProtoShowByCareer(int career)
    {
        List<SkillProtoShow> skillProList = FindActiveSkill(career);
        skillProList.TrimExcess();
        ReplaceDesc(skillProList);
        skillProList.Sort(SortByBaseLevel);
        return skillProList;
    }

    /// <summary>
    /// Rebuilt on every get: skill types that IsActiveSkill rejects, for the local player's career,
    /// with descriptions filled in and sorted by base level only.
    /// </summary>
    public List<SkillProtoShow> skillPassive
    {
        get
        {
            List<SkillProtoShow> skillProList = FindPassiveSkill();
            if (skillProList != null)
            {
                skillProList.TrimExcess();
                ReplaceDesc(skillProList);
                skillProList.Sort(SortByBaseLevel);
            }

            return skillProList;
        }
    }

    /// <summary>
    /// Rebuilt on every get from m_transformSkillList, in insertion order and then by base level.
    /// IDs with no prototype, or that are hidden or disabled, are left out.
    /// </summary>
    public List<SkillProtoShow> skillTransform
    {
        get
        {
            List<SkillProtoShow> skillProList = FindTransformSkill();
            if (skillProList != null)
            {
                skillProList.TrimExcess();
                ReplaceDesc(skillProList);
                skillProList.Sort(SortByBaseLevel);
            }
            return skillProList;
        }
    }

    /// <summary>
    /// 增加变身技能
    /// </summary>
    /// <param name="skillId"></param>
    public void AddTransformSkill(uint skillId)
    {
        // Adding the same ID twice is a no-op, so repeated unlock notifications do not duplicate
        // entries in the transform list.
        if (!m_transformSkillList.Contains(skillId))
        {
            m_transformSkillList.Add(skillId);
        }
    }
    #region 覆盖的函数
    public override void Initialize()//初始化
    {
        // Marks may already have been read by OnInitSkill; reading again would only skip IDs that
        // are already present.
        if (!m_readSkillMark)
        {
            ReadSkillPrefs();
        }

        // Registers the two skill message handlers only once; Uninitialize disposes the
        // registration and nulls it so a later Initialize can register again.
        if(m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[] {

                NetMessageReg.Bind<Network.Messages.GS2U_SkillInfo>(OnNetMessage),
                 NetMessageReg.Bind<Network.Messages.GS2U_SkillInfoList>(OnNetMessage),
                
            });
        }
    }

    public override void Uninitialize()
    {
        base.Uninitialize();

        if (m_msgReg != null)
        {
            // Disposing the registration is expected to unhook the OnNetMessage handlers, so no
            // skill messages reach this object afterwards.
            m_msgReg.Dispose();
        }
        m_msgReg = null;
    }

    /// <summary>
    /// Attaches this object's handlers to the game signals on entering the game. Calling it again
    /// without QuitGameDestoryMsg in between would attach the += handlers a second time, because +=
    /// on a delegate adds duplicates.
    /// </summary>
    public void EnterGameCreateMsg()
    {
        Game.Sig.property.slot_AttributeChange_UInt64 += AttributeChange;
        Game.Sig.skill.slot_SkillInfoList += OnInitSkill;
        Game.Sig.skill.slot_InitPassiveSkillSlotInfo += OnInitPassiveSkillSlot;
        Game.Sig.skill.slot_InitInitiativeSkillSlotInfo += OnInitInitiativeSkillSlot;
        Game.Sig.skill.slot_InitTransformSkillSlotInfo -= OnInitTransformSkillSlot;
        Game.Sig.skill.slot_ChangeSInkillSlotInfo += OnChangeInSkillSlot;
        Game.Sig.property.slot_AttributeChange_int += AttributeChange;
    }

    /// <summary>
    /// Run on reaching login so data from a previous character cannot leak into the next one.
    /// </summary>
    public void EnterToLoginInitData()
    {
        ClearAllData();
    }

    /// <summary>
    /// 回到登录界面清掉数据
    /// </summary>
    public void BackToLoginClearData()
    {
        ClearAllData();
    }

    /// <summary>
    /// 清掉所有数据
    /// </summary>
    private void ClearAllData()
    {
        // Besides the slot prefab cache, the marks are dropped and m_readSkillMark is reset, so
        // the next character's marks are read again from PlayerPrefs.
        ClearData();

        if (m_skillMark != null)
        {
            m_skillMark.Clear();
        }
        m_readSkillMark = false;
    }

    /// <summary>
    /// Detaches handlers attached by EnterGameCreateMsg so a later re-entry does not invoke them
    /// twice.
    /// </summary>
    public void QuitGameDestoryMsg()
    {
        Game.Sig.skill.slot_SkillInfoList -= OnInitSkill;
        Game.Sig.skill.slot_InitPassiveSkillSlotInfo -= OnInitPassiveSkillSlot;
        Game.Sig.skill.slot_InitInitiativeSkillSlotInfo -= OnInitInitiativeSkillSlot;
        Game.Sig.skill.slot_InitTransformSkillSlotInfo -= OnInitTransformSkillSlot;
        Game.Sig.skill.slot_ChangeSInkillSlotInfo -= OnChangeInSkillSlot;
        Game.Sig.property.slot_AttributeChange_int -= AttributeChange;
    }

    /// <summary>
    /// Does nothing without an active scene and local player; the overload below decides whether
    /// the read actually happened.
    /// </summary>
    private void ReadSkillPrefs()
    {
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                ReadSkillPrefs(lp);
            }
        }
    }
    #endregion
    /// <summary>
    /// 清理数据
    /// </summary>
    public void ClearData()
    {
        // slotPrefabs always returns the field, which is created at construction, so the null
        // check only guards against later reassignment.
        if (slotPrefabs != null)
        {
            slotPrefabs.Clear();
        }
    }

    /// <summary>
    /// 获得主动技能信息
    /// </summary>
    /// <returns></returns>
    private List<SkillProtoShow> FindActiveSkill()
    {
        // Active skills are gathered per type and then ordered by ascending skill ID with
        // SortSkillPro.
        List<SkillProtoShow> skillProList = new List<SkillProtoShow>();

        // Walks SkillType values 0 to 11 and keeps those SkillManager counts as active. Each
        // FindJobAndSkill call rescans every prototype, so the prototype table is scanned once per
        // matching type.
        for (int i = 0; i < 12; i++)
        {
            SkillType type = (SkillType)i;
            if (SkillManager.Instance.IsActiveSkill(type))
            {
                skillProList.AddRange(FindJobAndSkill(type));
            }
        }

        //按ID排序
        if (skillProList.Count != 0)
        {
            skillProList.Sort(SortSkillPro);
        }

        return skillProList;
    }

    private List<SkillProtoShow> FindActiveSkill(int career)
    {
        // Same as FindActiveSkill but for the given career, so it does not need a local player.
        List<SkillProtoShow> skillProList = new List<SkillProtoShow>();

        for (int i = 0; i < 12; i++)
        {
            SkillType type = (SkillType)i;
            if (SkillManager.Instance.IsActiveSkill(type))
            {
                skillProList.AddRange(FindJobAndSkill(type, career));
            }
        }

        //按ID排序
        if (skillProList.Count != 0)
        {
            skillProList.Sort(SortSkillPro);
        }

        return skillProList;
    }

    /// <summary>
    /// Orders by ascending m_baseLevel, the level at which the skill becomes available; ties have
    /// no guaranteed order.
    /// </summary>
    private int SortByBaseLevel(SkillProtoShow a, SkillProtoShow b)
    {
        return a.m_baseLevel.CompareTo(b.m_baseLevel);
    }

    /// <summary>
    /// 找到变身技能
    /// </summary>
    /// <returns></returns>
    private List<SkillProtoShow> FindTransformSkill()
    {
        // Builds a display record per stored transform ID. CreatShowAccordingClient returns null
        // for a missing prototype, which the null check then skips.
        List<SkillProtoShow> skillProList = new List<SkillProtoShow>();
        for (int i = 0; i < m_transformSkillList.Count; i++)
        {
            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(m_transformSkillList[i]);
            SkillProtoShow sks = CreatShowAccordingClient(skillProto);
            if (sks != null)
            {
                skillProList.Add(sks);
            }
        }

        return skillProList;
    }

    /// <summary>
    /// 被动技能
    /// </summary>
    /// <returns></returns>
    private List<SkillProtoShow> FindPassiveSkill()
    {
        // Complement of FindActiveSkill over the same 12 type values, with no ID sort; the
        // skillPassive getter sorts by base level afterwards.
        List<SkillProtoShow> skillProList = new List<SkillProtoShow>();
        for (int i = 0; i < 12; i++)
        {
            SkillType type = (SkillType)i;
            if (!SkillManager.Instance.IsActiveSkill(type))
            {
                skillProList.AddRange(FindJobAndSkill(type));
            }
        }
        return skillProList;
    }
    /// <summary>
    /// 本地保存数据
    /// </summary>
    private void SetSkillPrefs()
    {
        // Saving is allowed only while the current tick scene is in the World state; if there is
        // no tick scene, or its state is not a GameStateBase, the save goes ahead.
        Common.GameManager.IGameScene tempScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (tempScene != null)
        {
            GameStateBase state = tempScene.GetCurrentState() as GameStateBase;
            if (state != null && state.GetStateId() != GameStateId.World)
            {
                return;
            }
        }

        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                // The role ID is turned into a decimal string and the skill ID appended to form
                // the key, so role 1001 and skill 25 give the key "100125". ReadSkillPrefs builds
                // the key the same way.
                string skillPrefsRole = lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                for (int i = 0; i < m_skillMark.Count; i++)
                {
                    // BuildString returns null only for a type with no public fields; such marks
                    // are skipped.
                    string kString = BuildString<SkillMark>(m_skillMark[i]);
                    if (!string.IsNullOrEmpty(kString))
                    {
                        StringBuilder sb = StringUtils.newStringBuilder;
                        sb.Append(skillPrefsRole);
                        sb.Append(m_skillMark[i].skillID);
                        PlayerPrefs.SetString(sb.ToString(), kString);
                    }
                }
                // One Save after all keys are written, so every mark reaches storage in a single
                // flush.
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Writes one mark under the same role-plus-skill key as the private overload but does not call
    /// PlayerPrefs.Save; callers flush with SetPrefsSave once they have written all marks.
    /// </summary>
    public void SetSkillPrefs(LocalPlayer localPlayer, SkillMark skillMark)
    {
        if (localPlayer != null && localPlayer.props != null && skillMark != null)
        {
            string skillPrefsRole = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
            string roleName = localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
            string kString = BuildString<SkillMark>(skillMark);
            if (!string.IsNullOrEmpty(kString))
            {
                StringBuilder sb = StringUtils.newStringBuilder;
                sb.Append(skillPrefsRole);
                sb.Append(skillMark.skillID);
                PlayerPrefs.SetString(sb.ToString(), kString);
            }
        }
    }

    public void SetPrefsSave()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Joins the public fields of t, other than skillID, as each value's ToString followed by "$".
    /// A mark whose only other field is newMark = -1 gives "-1$". AssignField reads the values back
    /// by field position, so the field order must match between the two.
    /// </summary>
    private string BuildString<T>(T t)
    {
        Type kType = t.GetType();
        StringBuilder sb = StringUtils.newStringBuilder;

        FieldInfo[] kFieldInfo = kType.GetFields();
        if (kFieldInfo.Length == 0)
        {
            // Null, not an empty string, tells callers there is nothing to store.
            return null;
        }

        for (int i = 0; i < kFieldInfo.Length; i++)
        {
            if (kFieldInfo[i].Name != "skillID")
            {
                sb.Append(kFieldInfo[i].GetValue(t).ToString() + "$");
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Clears the new flag on the first mark with this ID and asks the red point manager to recheck
    /// the skill red point. An unknown ID changes nothing, and the change is not saved until the
    /// marks are written to PlayerPrefs.
    /// </summary>
    public void SetSkillMaskOld(int skillID)
    {
        for (int i = 0; i < m_skillMark.Count; i++)
        {
            if (m_skillMark[i].skillID == skillID)
            {
                m_skillMark[i].newMark = 1;
                RedPointManager.Instance.MarkRedPointChange(RedPointType.Skill);
                break;
            }
        }
    }

    /// <summary>
    /// True only when a mark exists and its newMark is -1; skills with no mark are never reported
    /// as new.
    /// </summary>
    public bool GetSkillNew(int skillID)
    {
        for (int i = 0; i < m_skillMark.Count; i++)
        {
            if (m_skillMark[i].skillID == skillID)
            {
                return m_skillMark[i].newMark == -1;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search returning the first mark with this ID, or null. Callers use null to decide
    /// whether to create a mark.
    /// </summary>
    public SkillMark GetSkillMask(int skillID)
    {
        for (int i = 0; i < m_skillMark.Count; i++)
        {
            if (m_skillMark[i].skillID == skillID)
            {
                return m_skillMark[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Contains compares with the type's Equals, by reference unless SkillMark overrides it, so a
    /// second object with the same skillID is still added; callers check GetSkillMask first.
    /// </summary>
    public void AddSkillMask(SkillMark skillMark)
    {
        if (!m_skillMark.Contains(skillMark))
        {
            m_skillMark.Add(skillMark);
        }
    }

    private void ReadSkillPrefs(LocalPlayer lp)
    {
        if (lp != null)
        {
            // baseInfo holds the skills the server has synced; while it is empty nothing is read
            // and m_readSkillMark stays false, so a later call tries again.
            DataTable skillList = lp.skills.baseInfo;

            if (skillList != null && skillList.GetArrayCount() > 0 && lp.props != null)
            {
                // Set before the loop so the read counts as done even when no key is found in
                // PlayerPrefs.
                m_readSkillMark = true;

                string skillPrefsRole = lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                string roleName = lp.props.GetBaseProp<string>(RolebaseAttribute.Name);

                //根据已经激活的技能去倒影对应的值， [与服务器同步后技能数据才为有效数据]
                for (int i = 0; i < skillList.GetArrayCount(); ++i)
                {
                    SkillInfo msg = null;
                    if (skillList.TryGet(i, ref msg))
                    {
                        // Skills that already have a mark, for example from a level-up earlier in
                        // this session, keep the mark in memory, which is not overwritten from
                        // storage.
                        if (GetSkillMask((int)msg.m_id) == null)
                        {
                            SkillMark skillMark = new SkillMark();
                            skillMark.skillID = (int)msg.m_id;
                            string skillKey = string.Format("{0}{1}", skillPrefsRole, skillMark.skillID);
                            // GetString returns an empty string for a missing key, so skills never
                            // saved get no mark here.
                            string kString = PlayerPrefs.GetString(skillKey);

                            List<string> valueList = new List<string>();
                            if (!string.IsNullOrEmpty(kString))
                            {
                                // Splits on "$", keeping the text before each separator and
                                // dropping anything after the last one. "-1$" gives ["-1"], and
                                // "a$b$" gives ["a", "b"].
                                int index = kString.IndexOf("$");
                                while (index != -1)
                                {
                                    string valueString = kString.Substring(0, index);
                                    valueList.Add(valueString);

                                    if ((index + 1) > kString.Length)
                                    {
                                        break;
                                    }

                                    kString = kString.Substring(index + 1);
                                    index = kString.IndexOf("$");
                                }

                                if (valueList.Count > 0)
                                {
                                    // The mark is only added when at least one value was read; its
                                    // fields are filled by position from the list.
                                    AssignField<SkillMark>(skillMark, valueList);
                                    AddSkillMask(skillMark);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Forwards slot changes for the local player only, matched on the character code; the mark
    /// argument and changes for other characters are ignored.
    /// </summary>
    public void OnChangeInSkillSlot(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID)
    {
        if (WorldState.activeScene != null)
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null && lp.code == code)
            {
                if (OnEquipSkill != null)
                {
                    OnEquipSkill(index, oldIndex, oldID, skillID);
                }
            }
        }
    }

    /// <summary>
    /// Fills the public int, float and string fields of t from values by position, starting at
    /// readPrefsBeginIndex. Fields of other types are left alone, and a field with no value at its
    /// position keeps its current value.
    /// </summary>
    public void AssignField<T>(T t, List<string> values)
    {
        if (t != null && values != null)
        {
            FieldInfo[] kFieldInfo = t.GetType().GetFields();
            if (kFieldInfo.Length == 0)
            {
                return;
            }

            // With readPrefsBeginIndex at 1, field 1 takes values[0], field 2 takes values[1], and
            // so on. This holds only while skillID is the first public field, the one BuildString
            // leaves out.
            for (int i = readPrefsBeginIndex; i < kFieldInfo.Length; i++)
            {
                int indexOffset = i - readPrefsBeginIndex;
                if (!kFieldInfo[i].IsPrivate)
                {
                    Type type = kFieldInfo[i].FieldType;

                    if (type == typeof(int))
                    {
                        int intValue = 0;

                        if (values.Count > indexOffset)
                        {
                            // When the text does not parse, TryParse sets intValue to 0 and that 0
                            // is still stored in the field.
                            int.TryParse(values[indexOffset], out intValue);
                            kFieldInfo[i].SetValue(t, intValue);
                        }
                    }
                    else if (type == typeof(float))
                    {
                        float floatValue = 0;
                        if (values.Count > indexOffset)
                        {
                            // float.TryParse uses the current culture, so the decimal separator
                            // written by ToString in BuildString is read back under the same
                            // culture.
                            float.TryParse(values[indexOffset], out floatValue);
                            kFieldInfo[i].SetValue(t, floatValue);
                        }
                    }
                    else if (type == typeof(string))
                    {
                        if (values.Count > indexOffset)
                        {
                            kFieldInfo[i].SetValue(t, values[indexOffset]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True if any mark is still new and its config row has Unnormal 0, 2 or 3; marks with no
    /// config row or another Unnormal value are ignored. It stops at the first match.
    /// </summary>
    public bool UnlockNewSkill()
    {
        Cfgskill sd = null;
        for (int i = 0; i < m_skillMark.Count; i++)
        {
            sd = Cfgskill.Get(m_skillMark[i].skillID);
            if (sd != null)
            {
                if (sd.Unnormal == 0 || sd.Unnormal == 2 || sd.Unnormal == 3)
                {
                    if (m_skillMark[i].newMark == -1)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Handler for the ulong attribute signal: a change in the local player's skill points resets
    /// m_skillPanelOpened and asks for the skill red point to be re-evaluated.
    /// </summary>
    void AttributeChange(Character owner, RolebaseAttribute type, ulong value)
    {
        if (owner.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.PriProp_SkillPoint)
            {
                SkillPanelLogic.Instance.m_skillPanelOpened = false;
                RedPointManager.Instance.MarkRedPointChange(RedPointType.Skill);
            }
        }
    }

    /// <summary>
    /// 自己的世界属性改变
    /// </summary>
    /// <param name="character"></param>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <param name="relativeValue"></param>
    public void AttributeChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null)
        {
            if (character.IsLocalPlayer())
            {
                if (type == RolebaseAttribute.Level)
                {
                    // The career overload is used so the check works from the character that
                    // raised the event; it also leaves out skills whose Unnormal is 1.
                    List<SkillProtoShow> sksList = GetSkillProtoShowByCareer(character.props.GetBaseProp<int>(RolebaseAttribute.Career));
                    for (int i = 0; i < sksList.Count; i++)
                    {
                        SkillProtoShow sks = sksList[i];
                        if (sks.m_baseLevel == value)
                        {
                            if (GetSkillMask((int)sks.m_skillID) == null)
                            {
                                SkillMark skillMask = new SkillMark();
                                skillMask.skillID = (int)sks.m_skillID;
                                skillMask.newMark = -1;
                                AddSkillMask(skillMask);
                                RedPointManager.Instance.MarkRedPointChange(RedPointType.Skill);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获得技能提示
    /// </summary>
    /// <param name="skillId"></param>
    public void ShowGetSkillTip(uint skillId)
    {
        // Hidden skills and skills whose Unnormal is 1 or 6 do not start a guide tip; unknown IDs
        // are ignored.
        SkillProtoClient sks = SkillManager.Instance.GetSkillProto(skillId);
        if (sks != null)
        {
            if (sks.m_baseData.Hiden == 0
                && sks.m_baseData.Unnormal != 1 && sks.m_baseData.Unnormal != 6
                )
            {
                GuidePanelLogic.Instance.AddSkillGuild(skillId);
            }
        }
    }

    public void OnInitPassiveSkillSlot(ulong code)
    {

    }
    public void OnInitInitiativeSkillSlot(ulong code)
    {
    }
    public void OnInitTransformSkillSlot(ulong code)
    {
    }
    /// <summary>
    /// Runs when the skill list signal arrives, which is when baseInfo is filled, so a mark read
    /// that failed during Initialize can succeed now.
    /// </summary>
    public void OnInitSkill(Character owner)
    {
        if (!m_readSkillMark)
        {
            ReadSkillPrefs();
        }
    }
    #region 工具方法
    //根据client技能属性建立显示属性
    public SkillProtoShow CreatShowAccordingClient(SkillProtoClient skillProto)
    {
        SkillProtoShow skillShow = null;
        if (skillProto != null)
        {
            if (skillProto.m_baseData.Hiden == 0)
            {
                if (skillProto.m_baseData.Nouse == 0)
                {
                    skillShow = new SkillProtoShow();
                    skillShow.m_skillID = (uint)skillProto.m_baseData.SkillID;
                    skillShow.m_skillIcon = skillProto.m_baseData.SkillIcon.ToString();
                    skillShow.m_skillName = skillProto.m_baseData.SkillName;
                    skillShow.m_skillDesc = skillProto.m_baseData.SkillInfo;
                    skillShow.m_skillShortDesc = skillProto.m_baseData.skill_shortdesc;
                    skillShow.m_skillType = skillProto.m_skillType;
                    skillShow.m_hidden = (uint)skillProto.m_baseData.Hiden;
                    skillShow.m_baseLevel = skillProto.m_baseData.BaseLevel;
                    skillShow.m_level = skillProto.m_level;
                    skillShow.m_cd = skillProto.m_baseCd;
                    skillShow.m_distance = skillProto.m_baseData.Ranger;
                    skillShow.m_unNormal = skillProto.m_baseData.Unnormal;
                    skillShow.m_skillData = skillProto.m_baseData.SkillData;
                }
            }
        }
        return skillShow;
    }

    /// <summary>
    /// 根据职业找到技能Id
    /// </summary>
    /// <returns></returns>
    public SkillProtoClient GetUniqueSkillByCareer(int career)
    {
        foreach (uint skillId in SkillManager.Instance.skillProtos.Keys)
        {
            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
            if ((uint)skillProto.m_skillClass == career && skillProto.m_baseData.Unnormal == 3)
            {
                return skillProto;
            }
        }
        return null;
    }

    //在Dictionary找到 职业和主动技能的技能数据
    public List<SkillProtoShow> FindJobAndSkill(SkillType type)
    {
        List<SkillProtoShow> newSjList =
            new List<SkillProtoShow>();
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                Dictionary<uint, SkillProtoClient> skillProtos = SkillManager.Instance.skillProtos;
                int career = lp.props.GetBaseProp<int>(RolebaseAttribute.Career);
                foreach (uint skillId in skillProtos.Keys)
                {
                    SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
                    if ((uint)skillProto.m_skillClass == career)
                    {
                        SkillProtoShow skillShow = CreatShowAccordingClient(skillProto);
                        if (skillShow != null)
                        {
                            newSjList.Add(skillShow);
                        }
                    }
                }

                if (newSjList.Count != 0)
                {
                    // Walks backwards so that RemoveAt does not shift entries that have not been
                    // checked yet.
                    for (int i = newSjList.Count; i > 0; i--)
                    {
                        if (newSjList[i - 1].m_skillType != type)
                        {
                            newSjList.RemoveAt(i - 1);
                        }
                    }
                }
            }
        }
        return newSjList;
    }

    /// <summary>
    /// Same filter for an explicit career, and it needs no scene. Skills with Unnormal 1 are left
    /// out here but kept by the single-argument overload.
    /// </summary>
    public List<SkillProtoShow> FindJobAndSkill(SkillType type, int career)
    {
        List<SkillProtoShow> newSjList = new List<SkillProtoShow>();
        Dictionary<uint, SkillProtoClient> skillProtos = SkillManager.Instance.skillProtos;
        foreach (uint skillId in skillProtos.Keys)
        {
            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
            if ((uint)skillProto.m_skillClass == career && skillProto.m_baseData.Unnormal != 1)
            {
                SkillProtoShow skillShow = CreatShowAccordingClient(skillProto);
                if (skillShow != null)
                {
                    newSjList.Add(skillShow);
                }
            }
        }

        if (newSjList.Count != 0)
        {
            for (int i = newSjList.Count; i > 0; i--)
            {
                if (newSjList[i - 1].m_skillType != type)
                {
                    newSjList.RemoveAt(i - 1);
                }
            }
        }


        return newSjList;
    }

    /// <summary>
    /// Replaces each record's description with its placeholder-filled form using that record's own
    /// SkillData, at the player's level and with no next-level text.
    /// </summary>
    void ReplaceDesc(List<SkillProtoShow> skillProList)
    {
        if (skillProList != null)
        {
            if (skillProList.Count > 0)
            {
                for (int i = 0; i < skillProList.Count; i++)
                {
                    string desStr = skillProList[i].m_skillDesc;
                    skillProList[i].m_skillDesc = NewReplaceString(desStr, skillProList[i].m_skillData);
                }
            }
        }
    }

    /// <summary>
    /// 替换掉描述中的Data数据{1}
    /// </summary>
    /// <param name="descString"></param>
    /// <param name="SkillData"></param>
    /// <returns></returns>
    public static string NewReplaceString(string descString, float[][] SkillData, int level = 0, int nextLv = 0, bool isweapon = false)
    {
        int index = 0;
        if (!string.IsNullOrEmpty(descString))
        {
            int firstIndex = descString.IndexOf("{");
            int lesstIndex = descString.IndexOf("}");
            while (firstIndex != -1 && lesstIndex != -1)
            {
                // The text between the first "{" and the first "}" is the expression; only "a" and
                // "b" give a non-zero value in AnalyticalString.
                string a = descString.Substring(firstIndex + 1, lesstIndex - firstIndex - 1);
                string originA = a.Clone() as string;
                float R = AnalyticalString(a, index, SkillData, level, isweapon);
                originA = "{" + originA + "}";

                StringBuilder kNewBuilder = StringUtils.newStringBuilder;
                kNewBuilder.Append(descString.Substring(0, firstIndex));     //添加文件头
                kNewBuilder.Append(R.ToString("0.0"));      //添加解析公式后的文本

                if (nextLv != 0 && nextLv != level)
                {
                    kNewBuilder.Append("[00ff00](" + TextManager.GetText_S(TextDef.common_NextLevel));
                    kNewBuilder.Append(AnalyticalString(a, index, SkillData, nextLv).ToString("0.0"));   //添加解析公式后的文本
                    kNewBuilder.Append(")[-]");
                }

                // Joining the head, the value and the tail removes this placeholder, so the next
                // IndexOf finds the following one and the loop ends when none is left.
                kNewBuilder.Append(descString.Substring(lesstIndex + 1, descString.Length - lesstIndex - 1));   //添加文件尾

                descString = kNewBuilder.ToString();

                firstIndex = descString.IndexOf("{");
                lesstIndex = descString.IndexOf("}");
                // Moves to the next SkillData row for the next placeholder.
                index++;
            }
            return descString;
        }
        return string.Empty;
    }

    /// <summary>
    /// 解析公式
    /// </summary>
    /// <param name="expression"></param>
    /// <param name="index"></param>
    /// <param name="skillData"></param>
    /// <returns></returns>
    private static float AnalyticalString(string expression, int index, float[][] skillData, int lv = 0, bool isweapon = false)
    {
        float x = 0;
        float R = 0;
        if (skillData != null)
        {
            float[] skillContent = skillData[index];
            if (skillContent.Length > 2)
            {
                float A = skillContent[0];
                float S = skillContent[1];
                float O = skillContent[2];

                if (A > 0 && WorldState.activeScene != null)
                {
                    PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
                    if (lp != null)
                    {
                        // Level defaults to the player's. For a weapon the passed lv is always
                        // used, even 0; otherwise lv replaces the player's level only when it is
                        // positive.
                        int level = lp.props.GetBaseProp<int>(RolebaseAttribute.Level);
                        if (isweapon)
                        {
                            level = lv;
                        }
                        else
                        {
                            if (lv > 0) level = lv;
                        }
                        if (A == 1)
                        {
                            // Adding 0.5 before the int cast rounds to whole thousandths. Example:
                            // S = 0.05, O = 0.01 at level 10 gives V = 50, E = 10, R = (50 +
                            // 9*10)/1000 = 0.14, shown for "a" as 14.0.
                            int V = (int)(S * 1000 + 0.5f);
                            int E = (int)(O * 1000 + 0.5f);

                            R = (float)(V + (level - 1) * E) / 1000f;
                        }
                        else if (A == 2)
                        {
                            // No growth row for this level leaves R at 0.
                            CfgIndexGrowth indexGrowth = CfgIndexGrowth.Get((int)level);
                            if (indexGrowth != null)
                            {
                                float equipSkillValue = 0f;

                                // O selects growth column 1 to 108; any other value adds 0, so R
                                // equals S.
                                switch ((int)O)
                                {
                                    case 1: equipSkillValue = indexGrowth.Index1; break;
                                    case 2: equipSkillValue = indexGrowth.Index2; break;
                                    case 3: equipSkillValue = indexGrowth.Index3; break;
                                    case 4: equipSkillValue = indexGrowth.Index4; break;
                                    case 5: equipSkillValue = indexGrowth.Index5; break;
                                    case 6: equipSkillValue = indexGrowth.Index6; break;
                                    case 7: equipSkillValue = indexGrowth.Index7; break;
                                    case 8: equipSkillValue = indexGrowth.Index8; break;
                                    case 9: equipSkillValue = indexGrowth.Index9; break;
                                    case 10: equipSkillValue = indexGrowth.Index10; break;
                                    case 11: equipSkillValue = indexGrowth.Index11; break;
                                    case 12: equipSkillValue = indexGrowth.Index12; break;
                                    case 13: equipSkillValue = indexGrowth.Index13; break;
                                    case 14: equipSkillValue = indexGrowth.Index14; break;
                                    case 15: equipSkillValue = indexGrowth.Index15; break;
                                    case 16: equipSkillValue = indexGrowth.Index16; break;
                                    case 17: equipSkillValue = indexGrowth.Index17; break;
                                    case 18: equipSkillValue = indexGrowth.Index18; break;
                                    case 19: equipSkillValue = indexGrowth.Index19; break;
                                    case 20: equipSkillValue = indexGrowth.Index20; break;
                                    case 21: equipSkillValue = indexGrowth.Index21; break;
                                    case 22: equipSkillValue = indexGrowth.Index22; break;
                                    case 23: equipSkillValue = indexGrowth.Index23; break;
                                    case 24: equipSkillValue = indexGrowth.Index24; break;
                                    case 25: equipSkillValue = indexGrowth.Index25; break;
                                    case 26: equipSkillValue = indexGrowth.Index26; break;
                                    case 27: equipSkillValue = indexGrowth.Index27; break;
                                    case 28: equipSkillValue = indexGrowth.Index28; break;
                                    case 29: equipSkillValue = indexGrowth.Index29; break;
                                    case 30: equipSkillValue = indexGrowth.Index30; break;
                                    case 31: equipSkillValue = indexGrowth.Index31; break;
                                    case 32: equipSkillValue = indexGrowth.Index32; break;
                                    case 33: equipSkillValue = indexGrowth.Index33; break;
                                    case 34: equipSkillValue = indexGrowth.Index34; break;
                                    case 35: equipSkillValue = indexGrowth.Index35; break;
                                    case 36: equipSkillValue = indexGrowth.Index36; break;
                                    case 37: equipSkillValue = indexGrowth.Index37; break;
                                    case 38: equipSkillValue = indexGrowth.Index38; break;
                                    case 39: equipSkillValue = indexGrowth.Index39; break;
                                    case 40: equipSkillValue = indexGrowth.Index40; break;
                                    case 41: equipSkillValue = indexGrowth.Index41; break;
                                    case 42: equipSkillValue = indexGrowth.Index42; break;
                                    case 43: equipSkillValue = indexGrowth.Index43; break;
                                    case 44: equipSkillValue = indexGrowth.Index44; break;
                                    case 45: equipSkillValue = indexGrowth.Index45; break;
                                    case 46: equipSkillValue = indexGrowth.Index46; break;
                                    case 47: equipSkillValue = indexGrowth.Index47; break;
                                    case 48: equipSkillValue = indexGrowth.Index48; break;
                                    case 49: equipSkillValue = indexGrowth.Index49; break;
                                    case 50: equipSkillValue = indexGrowth.Index50; break;
                                    case 51: equipSkillValue = indexGrowth.Index51; break;
                                    case 52: equipSkillValue = indexGrowth.Index52; break;
                                    case 53: equipSkillValue = indexGrowth.Index53; break;
                                    case 54: equipSkillValue = indexGrowth.Index54; break;
                                    case 55: equipSkillValue = indexGrowth.Index55; break;
                                    case 56: equipSkillValue = indexGrowth.Index56; break;
                                    case 57: equipSkillValue = indexGrowth.Index57; break;
                                    case 58: equipSkillValue = indexGrowth.Index58; break;
                                    case 59: equipSkillValue = indexGrowth.Index59; break;
                                    case 60: equipSkillValue = indexGrowth.Index60; break;
                                    case 61: equipSkillValue = indexGrowth.Index61; break;
                                    case 62: equipSkillValue = indexGrowth.Index62; break;
                                    case 63: equipSkillValue = indexGrowth.Index63; break;
                                    case 64: equipSkillValue = indexGrowth.Index64; break;
                                    case 65: equipSkillValue = indexGrowth.Index65; break;
                                    case 66: equipSkillValue = indexGrowth.Index66; break;
                                    case 67: equipSkillValue = indexGrowth.Index67; break;
                                    case 68: equipSkillValue = indexGrowth.Index68; break;
                                    case 69: equipSkillValue = indexGrowth.Index69; break;
                                    case 70: equipSkillValue = indexGrowth.Index70; break;
                                    case 71: equipSkillValue = indexGrowth.Index71; break;
                                    case 72: equipSkillValue = indexGrowth.Index72; break;
                                    case 73: equipSkillValue = indexGrowth.Index73; break;
                                    case 74: equipSkillValue = indexGrowth.Index74; break;
                                    case 75: equipSkillValue = indexGrowth.Index75; break;
                                    case 76: equipSkillValue = indexGrowth.Index76; break;
                                    case 77: equipSkillValue = indexGrowth.Index77; break;
                                    case 78: equipSkillValue = indexGrowth.Index78; break;
                                    case 79: equipSkillValue = indexGrowth.Index79; break;
                                    case 80: equipSkillValue = indexGrowth.Index80; break;
                                    case 81: equipSkillValue = indexGrowth.Index81; break;
                                    case 82: equipSkillValue = indexGrowth.Index82; break;
                                    case 83: equipSkillValue = indexGrowth.Index83; break;
                                    case 84: equipSkillValue = indexGrowth.Index84; break;
                                    case 85: equipSkillValue = indexGrowth.Index85; break;
                                    case 86: equipSkillValue = indexGrowth.Index86; break;
                                    case 87: equipSkillValue = indexGrowth.Index87; break;
                                    case 88: equipSkillValue = indexGrowth.Index88; break;
                                    case 89: equipSkillValue = indexGrowth.Index89; break;
                                    case 90: equipSkillValue = indexGrowth.Index90; break;
                                    case 91: equipSkillValue = indexGrowth.Index91; break;
                                    case 92: equipSkillValue = indexGrowth.Index92; break;
                                    case 93: equipSkillValue = indexGrowth.Index93; break;
                                    case 94: equipSkillValue = indexGrowth.Index94; break;
                                    case 95: equipSkillValue = indexGrowth.Index95; break;
                                    case 96: equipSkillValue = indexGrowth.Index96; break;
                                    case 97: equipSkillValue = indexGrowth.Index97; break;
                                    case 98: equipSkillValue = indexGrowth.Index98; break;
                                    case 99: equipSkillValue = indexGrowth.Index99; break;
                                    case 100: equipSkillValue = indexGrowth.Index100; break;
                                    case 101: equipSkillValue = indexGrowth.Index101; break;
                                    case 102: equipSkillValue = indexGrowth.Index102; break;
                                    case 103: equipSkillValue = indexGrowth.Index103; break;
                                    case 104: equipSkillValue = indexGrowth.Index104; break;
                                    case 105: equipSkillValue = indexGrowth.Index105; break;
                                    case 106: equipSkillValue = indexGrowth.Index106; break;
                                    case 107: equipSkillValue = indexGrowth.Index107; break;
                                    case 108: equipSkillValue = indexGrowth.Index108; break;

                                }
                                R = (float)(S + equipSkillValue);
                            }
                        }

                        if (A == 1 || A == 2)
                        {
                            if (string.Equals(expression, "a"))
                            {
                                // "a" turns R into a percentage. A row with A = 2, S = 0.1 and a
                                // growth value of 0.05 gives 15 for "a" and 0.15 for "b".
                                R = R * 100;
                                x = R;
                            }
                            else if (string.Equals(expression, "b"))
                            {
                                x = R;
                            }
                        }
                    }
                }
            }
        }
        return x;
    }

    /// <summary>
    /// Fills the {name} placeholders from the local player's attributes; returns null, not the
    /// input, when there is no active scene or local player.
    /// </summary>
    public static string ReplaceString(string descString)
    {
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                return ReplaceString(descString, lp);
            }
        }
        return null;
    }

    public static string ReplaceString(string descString, PelnoTra.Character character)
    {
        // Each distinct {expr} is replaced everywhere by one Replace call, so identical
        // placeholders are filled together in a single pass.
        if (!string.IsNullOrEmpty(descString))
        {
            int firstIndex = descString.IndexOf('{');
            int lesstIndex = descString.IndexOf('}');
            while (firstIndex != -1 && lesstIndex != -1)
            {
                string a = descString.Substring(firstIndex + 1, lesstIndex - firstIndex - 1);
                string originA = a.Clone() as string;
                int R = AnalyticalString(a, character);
                originA = "{" + originA + "}";
                descString = descString.Replace(originA, R.ToString());

                firstIndex = descString.IndexOf('{');
                lesstIndex = descString.IndexOf('}');
            }

            return descString;
        }
        return string.Empty;
    }

    private static int AnalyticalString(string expression, PelnoTra.Character character)
    {
        string lastExpression = expression.Clone() as string;
        string result = expression.Clone() as string;
        List<string> values = new List<string>();
        StringBuilder kBuilder = StringUtils.newStringBuilder;

        int redult = 0;

        int firstIndex = lastExpression.IndexOf("{");
        int lesstIndex = lastExpression.IndexOf("}");
        while (firstIndex != -1 && lesstIndex != -1)
        {
            string value = lastExpression.Substring(firstIndex + 1, lesstIndex - firstIndex - 1);
            values.Add(value);

            string originValue = "{" + value + "}";
            result = result.Replace(originValue, value);

            lastExpression = lastExpression.Substring(lesstIndex + 1);

            firstIndex = lastExpression.IndexOf("{");
            lesstIndex = lastExpression.IndexOf("}");
        }

        for (int i = 0; i < values.Count; i++)
        {
            object kTagValue = Enum.Parse(typeof(RolebaseAttribute), values[i]);
            if (kTagValue != null)
            {
                int targetValue = 0;

                if (character != null)
                {
                    targetValue = character.props.GetBaseProp<int>((RolebaseAttribute)kTagValue);
                }
                kBuilder.Append(string.Format("local {0} = {1}", values[i], targetValue) + " ");
            }
        }
        return redult;
    }


    /// <summary>
    /// Ascending order by m_skillID; it is used before the base-level sort in FindActiveSkill.
    /// </summary>
    private int SortSkillPro(SkillProtoShow a, SkillProtoShow b)
    {
        if (a.m_skillID < b.m_skillID)
        {
            return -1;
        }
        else if (a.m_skillID > b.m_skillID)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 增加技能
    /// </summary>
    public bool SendAddSkillToSlot(uint skillId, uint slotIndex)
    {
        bool addSuccess = false;
        if (WorldState.activeScene != null)
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if (!lp.skills.IsSkillInCD((int)skillId))
                {
                    SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
                    // A non-zero ConflictSkill means the skill belongs to a conflict group. The
                    // group is checked against the initiative table for active types and the
                    // passive table otherwise.
                    if (skillProto.m_baseData.ConflictSkill != 0)
                    {
                        DataTable tableSet = null;
                        if (SkillManager.Instance.IsActiveSkill(skillProto.m_skillType))
                        {
                            tableSet = lp.skills.initiative;
                        }
                        else
                        {
                            tableSet = lp.skills.passive;
                        }

                        SkillProtoClient SPC = lp.skills.IsAlreadyExistGroup(tableSet, skillProto);
                        if (SPC != null)
                        {
                            string s = string.Format(TextManager.GetText_S(TextDef.skill_confict), SPC.m_baseData.SkillName);
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, s, null, null, 0, MsgPriority.Low);
                            return addSuccess;
                        }
                    }

                    U2GS_ChangeSkillSlotRequest changeSlotPak = new U2GS_ChangeSkillSlotRequest();
                    SkillSlotInfo skillSlotInfo = new SkillSlotInfo();
                    skillSlotInfo.m_skillID = skillId;
                    changeSlotPak.m_skillType = (sbyte)skillProto.m_skillType;
                    skillSlotInfo.m_index = slotIndex;
                    // Change type 0 asks the server to equip; SendReomveSkillFromSlot uses 1 to
                    // unequip.
                    changeSlotPak.m_changeType = 0;                     //装备技能
                    changeSlotPak.m_changeSkillInfo = skillSlotInfo;
                    Networker.Instance.SendMessage(changeSlotPak);
                    addSuccess = true;
                }
                else
                {
                    string s = TextManager.GetText_S(TextDef.skill_setCool);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, s, null, null, 0, MsgPriority.Low);
                }
            }
        }

        return addSuccess;
    }

    /// <summary>
    /// Sends an unequip request and returns true once it is sent. The combat check comes before the
    /// cooldown check, so a player in combat sees the combat prompt even when the skill is also
    /// cooling down.
    /// </summary>
    public bool SendReomveSkillFromSlot(uint skillId, uint slotIndex)
    {
        bool RemoveSuccess = false;
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer lp = scene.GetLocalPlayer();
            if (lp != null)
            {
                if (!lp.props.IsInCombatState())
                {
                    if (!lp.skills.IsSkillInCD((int)skillId))
                    {
                        SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
                        U2GS_ChangeSkillSlotRequest changeSlotPak = new U2GS_ChangeSkillSlotRequest();
                        SkillSlotInfo skillSlotInfo = new SkillSlotInfo();
                        skillSlotInfo.m_skillID = skillId;
                        changeSlotPak.m_skillType = (sbyte)skillProto.m_skillType;
                        skillSlotInfo.m_index = slotIndex;
                        changeSlotPak.m_changeType = 1;                     //卸下技能
                        changeSlotPak.m_changeSkillInfo = skillSlotInfo;
                        Networker.Instance.SendMessage(changeSlotPak);
                        RemoveSuccess = true;
                    }
                    else
                    {
                        string s = TextManager.GetText_S(TextDef.skill_setCool);
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, s, null, null, 0, MsgPriority.Low);
                    }
                }
                else
                {
                    string s = TextManager.GetText_S(TextDef.skill_setCombat);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, s, null, null, 0, MsgPriority.Low);
                }
            }
        }

        return RemoveSuccess;
    }

    /// <summary>
    /// Forwards each single skill update to OnSkillUp if any listener is attached.
    /// </summary>
    private void OnNetMessage(GS2U_SkillInfo msg)
    {
        if(OnSkillUp != null)
        {
            OnSkillUp(msg);
        }
    }

    /// <summary>
    /// Loads the full skill list into the local player's skills and then raises OnResetSkillPoint.
    /// A list for another character returns before the callback fires, but when there is no local
    /// player or no skills object the callback still fires without loading anything.
    /// </summary>
    private void OnNetMessage(GS2U_SkillInfoList msg)
    {
        if(msg != null)
        {
            var lp = PelnoTra.LPersistentData.localPlayer;
            if (lp != null && lp.skills != null)
            {
                if (lp.code != msg.m_code)
                {
                    return;
                }

                lp.skills.SetSkillInit(msg.m_skillInfoList);
            }

            if( OnResetSkillPoint != null)
            {
                OnResetSkillPoint();
            }
        }
    }

    #endregion
}
