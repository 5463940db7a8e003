/*
 * Loads the skill, cooldown-group and skill-cost tables into in-memory maps at Initialize, then
 * answers queries about single skills: proto lookup, effect and sound asset names, upgrade cost,
 * targeting style, execution type and effect flags. It subscribes to attribute changes, so the
 * local player's list of open active skills is rebuilt whenever their level or career changes.
 * Uninitialize unsubscribes and drops all maps, after which GetSkillProto returns null. The
 * red-point methods decide whether the skill menu shows a badge. They compare the player's level
 * with a per-role level saved in PlayerPrefs, and compare upgrade costs with skill points and
 * backpack items.
 */
using Game;
using PelnoTra;
using Network.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Database;
using Goods;
using Network;
using System.Runtime.CompilerServices;
using Common;

/// <summary>
/// 技能系统 组件
/// </summary>
public class SkillManager : Singleton<SkillManager>
{
    /// <summary>
    /// Protos keyed by the row's SkillID; Dictionary.Add throws on a duplicate SkillID, which would
    /// abort loading.
    /// </summary>
    private Dictionary<uint, SkillProtoClient> m_skillProtos;      
    /// <summary>
    /// Stays empty after Initialize until the first level or career change of the local player
    /// triggers a rebuild from GetOpenBuffSkill.
    /// </summary>
    private List<SkillProtoClient> m_localPlayerSkillProtos; //本地玩家技能列表
    /// <summary>
    /// Keyed by row position 0..n-1 in the cost table, not by skill ID, so lookups by skill go
    /// through the scan in GetSkillCost.
    /// </summary>
    private Dictionary<uint, SkillMoneyCost> m_skillMoneyCost;//技能花费金钱
    /// <summary>
    /// Number of cost rows loaded; 0 means GetSkillCost scans nothing and returns null.
    /// </summary>
    private uint m_maxSkill = 0;
    /// <summary>
    /// Folder prefix that FixVFXPath puts before effect paths when the caller asks for the root
    /// path.
    /// </summary>
    public const String Root = "VFX";
    /// <summary>
    /// ClearData resets this to false; no method in this class sets it to true.
    /// </summary>
    public bool playerLevelUpFlag = false;
    //----------红点存档标志-------
    // 技能解锁//
    const string SaveSkillLevelFlag = "SaveSkillLevelFlag_";
    const string SaveSkillLevelLimitFlag = "SaveSkillLevelLimitFlag_";//技能提升

    public override void Initialize()
    {
        // Reset so a repeated Initialize counts cost rows from zero again before the table is
        // re-read.
        m_maxSkill = 0;

        m_skillProtos = new Dictionary<uint, SkillProtoClient>();
        m_skillMoneyCost = new Dictionary<uint, SkillMoneyCost>();
        m_localPlayerSkillProtos = new List<SkillProtoClient>();

        LoadSkillProtos();
        LoadSkillMoneyCost();
        // Subscribing after both loads means the first level or career event already sees the full
        // proto map.
        Sig.property.slot_AttributeChange_int += UpdatePlayerSkillList;
    }
    //=======================
    public List<SkillProtoClient> localPlayerSkillProtos { get { return m_localPlayerSkillProtos; } }
    public Dictionary<uint, SkillProtoClient> skillProtos { get { return m_skillProtos; } }
    public Dictionary<uint, SkillMoneyCost> skillMoneyCost { get { return m_skillMoneyCost; } }
    /// <summary>
    /// Each map is cleared and nulled and the handler detached; afterwards the lookups that test
    /// m_skillProtos for null return null or false.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_skillProtos != null)
        {
            m_skillProtos.Clear();
            m_skillProtos = null;
        }

        if (m_skillMoneyCost != null)
        {
            m_skillMoneyCost.Clear();
            m_skillMoneyCost = null;
        }
        if (m_localPlayerSkillProtos != null)
        {
            m_localPlayerSkillProtos.Clear();
            m_localPlayerSkillProtos = null;
        }
        Sig.property.slot_AttributeChange_int -= UpdatePlayerSkillList;
    }
    //角色属性更新==
    private void UpdatePlayerSkillList(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (owner.IsLocalPlayer())
        {
            switch (type)
            {
                case RolebaseAttribute.Level:
                    // Cleared before AddRange so each event replaces the list instead of appending
                    // duplicates.
                    m_localPlayerSkillProtos.Clear();
                    m_localPlayerSkillProtos.AddRange(GetOpenBuffSkill());
                    break;
                case RolebaseAttribute.Career:
                    m_localPlayerSkillProtos.Clear();
                    m_localPlayerSkillProtos.AddRange(GetOpenBuffSkill());
                    break;
            }
        }
    }
    //===============


    public void ClearData() 
    {
        playerLevelUpFlag = false;
    }

    #region 获取技能数据
    /// <summary>
    /// Returns null when the maps were dropped or the ID is unknown, so callers must handle null.
    /// </summary>
    public SkillProtoClient GetSkillProto(uint skillID)
    {
        SkillProtoClient skillProto = null;
        if (m_skillProtos != null && m_skillProtos.TryGetValue((uint)skillID, out skillProto))
        {
            return skillProto;
        }

        return null;
    }


    //获取技能相关的特效配置
    public void GetSkillVFXPath(uint skillID, List<string> vfxPathList, bool needRootPath = false)
    {
        SkillProtoClient skillP = GetSkillProto(skillID);
        GetSkillVFXPath(skillP, vfxPathList, needRootPath);
    }

    /// <summary>
    /// Appends the skill's effect paths through StringUtils.AddNotRepeatList; the caller's list
    /// accumulates, so one list can be passed for several skills in turn.
    /// </summary>
    public void GetSkillVFXPath(SkillProtoClient skillP, List<string> vfxPathList, bool needRootPath = false)
    {
        if (skillP != null)
        {
            StringUtils.AddNotRepeatList(vfxPathList, FixVFXPath(skillP.m_baseData.ChargeSfx, needRootPath));
            StringUtils.AddNotRepeatList(vfxPathList, FixVFXPath(skillP.m_baseData.SkillAttackSfx, needRootPath));
            StringUtils.AddNotRepeatList(vfxPathList, FixVFXPath(skillP.m_baseData.SkillBeAtkSfx, needRootPath));
            StringUtils.AddNotRepeatList(vfxPathList, FixVFXPath(skillP.m_baseData.SkillPrepareSfx, needRootPath));
            StringUtils.AddNotRepeatList(vfxPathList, FixVFXPath(skillP.m_baseData.SkillAttackSfx, needRootPath));
        }
    }

    /// <summary>
    /// With needRootPath true, a path such as "Skill/Fire" becomes "VFX/Skill/Fire"; otherwise the
    /// path is returned unchanged.
    /// </summary>
    static string FixVFXPath(string prefabPath, bool needRootPath)
    {
        if (!needRootPath)
        {
            return prefabPath;
        }
        return string.Format("{0}/{1}", Root, prefabPath);
    }

 
    //获取技能相关的音效配置
    public void GetSkillSoundName(uint skillID, List<string> soundNameList)
    {
        SkillProtoClient skillP = GetSkillProto(skillID);
        GetSkillSoundName(skillP, soundNameList);
    }

    /// <summary>
    /// Collects the six sound columns of the skill's table row into the caller's list; a null proto
    /// leaves the list unchanged.
    /// </summary>
    public void GetSkillSoundName(SkillProtoClient skillP, List<string> soundNameList)
    {
        if (skillP != null)
        {
            StringUtils.AddNotRepeatList(soundNameList, skillP.m_baseData.ChargeSound);
            StringUtils.AddNotRepeatList(soundNameList, skillP.m_baseData.ActionSound);
            StringUtils.AddNotRepeatList(soundNameList, skillP.m_baseData.PrepareSound);
            StringUtils.AddNotRepeatList(soundNameList, skillP.m_baseData.MissileSound);
            StringUtils.AddNotRepeatList(soundNameList, skillP.m_baseData.BeAtkSound);
            StringUtils.AddNotRepeatList(soundNameList, skillP.m_baseData.AbsorbSound);
        }
    }

    //获取普通攻击技能ID
    public uint GetNormalAttackTypeID()
    {
        return 0;
    }
    #endregion

    #region 获得技能升级花费

    /// <summary>
    /// 技能花费
    /// </summary>
    /// <param name="skillID">技能ID</param>
    /// <param name="level">技能等级</param>
    /// <returns></returns>
    public SkillMoneyCost GetSkillCost(uint skillID, uint level)
    {
        List<SkillMoneyCost> list = new List<SkillMoneyCost>();
        // m_maxSkill is set to the cost row count when the table loads, and the loop bound uses it,
        // so this scan covers every loaded row.
        for (int i = 0; i < m_maxSkill; i++)
        {
            if (m_skillMoneyCost[(uint)i].SkillID == skillID)
            {
                list.Add(m_skillMoneyCost[(uint)i]);
            }
        }
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Level == level)
                {
                    return list[i];
                }
            }
        }

        return null;
    }
    #endregion


    //获取开放的技能
    public List<SkillProtoClient> GetOpenBuffSkill()
    {
        List<SkillProtoClient> buffList = new List<SkillProtoClient>();
        SkillProtoClient skillProto = null;
        if (PelnoTra.LPersistentData.localPlayer == null)
        {
            return buffList;
        }
        int playerLevel = PelnoTra.LPersistentData.localPlayer.GetProp_Level();
        int playerCareer = (int)PelnoTra.LPersistentData.localPlayer.GetProp_Career();
        foreach (var kvp in m_skillProtos)
        {
            skillProto = kvp.Value;
            if (IsOpenBuffSkill(skillProto, playerLevel, playerCareer))
            {
                buffList.Add(skillProto);
            }
        }
        return buffList;
    }

    #region 判断 技能执行目标有效性
    /// <summary>
    /// Four conditions must all hold: the skill class equals the career number, Unnormal is 2, the
    /// type is Active, AIActive or Combo, and the player level has reached BaseLevel. Example: a
    /// level-20 player of career 3 gets a class-3 Active skill with Unnormal 2 and BaseLevel 15,
    /// but not the same skill at BaseLevel 25.
    /// </summary>
    public bool IsOpenBuffSkill(SkillProtoClient spc, int playerLevel, int playerCareer)
    {
        return (int)spc.m_skillClass == playerCareer
            && spc.m_baseData.Unnormal == 2
            && IsActiveSkill(spc.m_skillType)
            && playerLevel >= spc.m_baseData.BaseLevel;
    }
    public bool IsNormalAttackSkill(uint skillID)
    {
		return true;
    }
    #endregion

    #region 加载数据

    /// <summary>
    /// Copies each cost row into a SkillMoneyCost keyed by its position, so three rows give keys 0,
    /// 1 and 2 and leave m_maxSkill at 3; an empty table leaves it at 0.
    /// </summary>
    void LoadSkillMoneyCost()
    {
        var skillCos = Database.Cfgskillmoneycost.GetAll();
        for (int i = 0; i < skillCos.Length; i++)
        {
            SkillMoneyCost skillMoneyCost = new SkillMoneyCost();
            skillMoneyCost.SkillID = (uint)skillCos[i].SkillID;
            skillMoneyCost.Level = (uint)skillCos[i].level;
            skillMoneyCost.Money = (uint)skillCos[i].Money;
            m_skillMoneyCost.Add((uint)i, skillMoneyCost);
            m_maxSkill = (uint)i + 1;
        }
    }

    void LoadSkillProtos()
    {
        // Buff and effect tables are cached before any skill is read; the effect checks below
        // later fetch effect rows by ID with Cfgskill_effect.Get.
        Database.Cfgbuff.CacheAll();//预加载buff
        Database.Cfgskill_effect.CacheAll();//预加载effect
        var skillProtos = Database.Cfgskill.GetAll();
        if (skillProtos.Length != 0)
        {
            for (int i = 0; i < skillProtos.Length; i++)
            {
                SkillProtoClient skill = new SkillProtoClient();
                Database.Cfgskill spT = skillProtos[i];
                // Null rows are skipped, so the map can hold fewer protos than the table has rows.
                if (spT != null)
                {
                    // Each numeric column is cast straight to its enum with no range check, so a
                    // value outside the enum is kept as an unnamed enum value.
                    skill.m_baseData = spT;
                    skill.m_skillClass = (SkillClass)spT.SkillClass;
                    skill.m_school = (SkillSchool)spT.SkillSchool;
                    skill.m_targetSearchType = (TargetSearchType)spT.TargetSearch;
                    skill.m_targetType = (TargetType)spT.TargetType;
                    skill.m_isAoe = (AOEType)spT.Aoe;
                    skill.m_skillType = (SkillType)spT.SkillType;
                    skill.m_damageType = (DamageType)spT.DamageType;
                    skill.m_hitSpec = (HitSpec)spT.Hit_Spec;
                    skill.m_needWeaponType = (WeaponType)spT.WeaponNeed;
                    // The cooldown starts from the row's own value, and SetSKillCDGroup may then
                    // replace both copies with the group time.
                    skill.m_cd = spT.SkillCoolDown;
                    skill.m_baseCd = spT.SkillCoolDown;
                    SetSKillCDGroup(skill);
                    m_skillProtos.Add((uint)skill.m_baseData.SkillID, skill);
                }
            }
        }
    }

    /// <summary>
    /// Group 0 means no group, and a nonzero group without a table row keeps the skill's own
    /// cooldown. Example: own cooldown 5 and group row time 8 give m_cd and m_baseCd of 8.
    /// </summary>
    void SetSKillCDGroup(SkillProtoClient skillProto)
    {
        if (skillProto.m_baseData.SkillCoolDownGroup != 0 )
        {
            CfgskillCDGroup skillGDG = CfgskillCDGroup.Get(skillProto.m_baseData.SkillCoolDownGroup);
            if (skillGDG!=null)
            {
                skillProto.m_cd = skillGDG.time;
                skillProto.m_baseCd = skillGDG.time;
            }
        }
    }
    #endregion

    #region 技能类型判断
    //连击技能
    public bool IsComboSkill(uint skillId)
    {
        SkillProtoClient skillProto = GetSkillProto(skillId);
        return null != skillProto && 0 != skillProto.m_baseData.ComboID;
    }

    /// <summary>
    /// Combo counts as active together with Active and AIActive, so combo skills can pass
    /// IsOpenBuffSkill and are immediate in IsImmediateSkill only when their global cooldown is -1.
    /// </summary>
    public bool IsActiveSkill(SkillType skillType)
    {
        return skillType == SkillType.Active || skillType == SkillType.AIActive || skillType == SkillType.Combo;
    }


    /// <summary>
    /// Any nonzero weapon requirement counts, and a null proto gives false.
    /// </summary>
    public bool IsNeedMainWeapon(SkillProtoClient skillProto)
    {
        return skillProto != null && (uint)skillProto.m_needWeaponType != 0;
    }

    /// <summary>
    /// Reads the table row directly by int ID instead of the proto map, so it still answers after
    /// Uninitialize; classes 10 and 11 qualify.
    /// </summary>
    public bool IsTransformSkill(int skillID)
    {
        Cfgskill skill = Cfgskill.Get(skillID);
        return skill != null && (skill.SkillClass == 10 || skill.SkillClass == 11);
    }

    //技能时间模式
    public bool IsSkillNeedTimeSave(uint skillId)
    {
        if (m_skillProtos != null && m_skillProtos.ContainsKey(skillId) && m_skillProtos[skillId].m_baseData.CountTime > 0)
        {
            return true;
        }
        return false;
    }

    //技能次数模式
    public bool IsSkillNumberLimit(uint skillId)
    {
        if (m_skillProtos != null && m_skillProtos.ContainsKey(skillId) && m_skillProtos[skillId].m_baseData.MaxCount > 0)
        {
            return true;
        }
        return false;
    }

    //自由对敌对象
    public bool IsFreeSkill(uint skillId)
    {
        return MatchTargetType.Free == GetMatchTargetType(skillId);
    }

    //半自由对敌
    public bool IsHalfFreeSkill(uint skillId)
    {
        return MatchTargetType.HalfFree == GetMatchTargetType(skillId);
    }

    //半锁定对敌
    public bool IsHalfLockSkill(uint skillID)
    {
        return MatchTargetType.HalfLock == GetMatchTargetType(skillID);
    }

    //锁定对敌
    public bool IsLockSkill(uint skillID)
    {
        return MatchTargetType.Lock == GetMatchTargetType(skillID);
    }

    //辅助类型
    public bool IsAssistSkill(uint skillID)
    {
        SkillProtoClient skillProto = GetSkillProto(skillID);
        if (skillProto != null)
        {
            return skillProto.m_targetSearchType == TargetSearchType.Self || skillProto.m_targetSearchType == TargetSearchType.Enemy
                || skillProto.m_targetSearchType == TargetSearchType.Friend || skillProto.m_targetSearchType == TargetSearchType.Beat;
        }
        return false;
    }


    //查询技能匹配类型
    public MatchTargetType? GetMatchTargetType(uint skillID)
    {
        SkillProtoClient skillProto = GetSkillProto(skillID);
        if (skillProto != null)
        {
            switch (skillProto.m_targetSearchType)
            {
                case TargetSearchType.OneWithTarget:
                case TargetSearchType.CenterGroundWithoutTarget:
                case TargetSearchType.TargetGroundWithoutTarget:
                case TargetSearchType.OneBuidlWithTarget:
                    return MatchTargetType.Lock;
                case TargetSearchType.Self:
                case TargetSearchType.Beat:
                case TargetSearchType.Enemy:
                    return MatchTargetType.Free;
                case TargetSearchType.CenterGroundWithTarget:
                case TargetSearchType.TargetGroundWithTarget:
                case TargetSearchType.SelfGround:
                case TargetSearchType.SpecialWeapon:
                    return MatchTargetType.HalfFree;
                case TargetSearchType.End:
                case TargetSearchType.ID:
                    return MatchTargetType.HalfLock;
            }
        }
        return MatchTargetType.Undefine;
    }

    //触发技能类型
    public bool IsTriggerSkill(SkillProtoClient skillProto)
    {
        bool result = false;
        if (skillProto != null)
        {
            if (skillProto.m_skillType == SkillType.Trigger ||
                    skillProto.m_skillType == SkillType.Response ||
                    skillProto.m_skillType == SkillType.Select ||
                    skillProto.m_skillType == SkillType.Intercept ||
                    skillProto.m_skillType == SkillType.Predict)
            {
                result = true;
            }
        }
        return result;
    }
    
    //是否立即生效技能
    public bool IsImmediateSkill(SkillProtoClient skillProto)
    {
        if (skillProto != null)
        {
            if (skillProto.m_baseData.Skill_GlobeCoolDown == -1 || !Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Skill Flag Check
    //是否独特技能
    public bool IsUniqueSKill(uint skillID)
    {
        SkillProtoClient skillProto = GetSkillProto(skillID);
        return skillProto.m_baseData.Unnormal == 3;
    }

    //技能是否有指定的效果
    public bool CheckSkillHaveEffectByType(uint skillID, int effectType)
    {
        return CheckSkillHaveEffectByType(GetSkillProto(skillID), effectType);
    }

    /// <summary>
    /// Walks the skill's effect IDs in order and returns true at the first effect row whose
    /// EffectType matches; IDs without a row are skipped.
    /// </summary>
    public bool CheckSkillHaveEffectByType(SkillProtoClient skillProto, int effectType)
    {
        if (skillProto != null)
        {
            int[] effects = skillProto.m_baseData.Effects;
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; ++i)
                {
                    Cfgskill_effect effectConfigTemp = Cfgskill_effect.Get(effects[i]);
                    if (null != effectConfigTemp && effectConfigTemp.EffectType == effectType)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    //检查是否持续捕获或者持续突进技能
    public uint IsHaveCatchOrSprintEffect(uint skillId)
    {
        uint effectType = 0;
        SkillProtoClient skillProto = GetSkillProto(skillId);
        if (skillProto != null)
        {
            int[] effects = skillProto.m_baseData.Effects;
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; ++i)
                {
                    Cfgskill_effect effectConfigTemp = Cfgskill_effect.Get(effects[i]);
                    if (null != effectConfigTemp)
                    {
                        if (effectConfigTemp.EffectType == (int)SkillEffectType.Catch)
                        {
                            effectType = effectConfigTemp.Param1 == 0 ? 1u : 2;
                            break;
                        }
                        else if (effectConfigTemp.EffectType == (int)SkillEffectType.Berserk)
                        {
                            effectType = 1;
                            break;
                        }
                    }
                }
            }
        }

        return effectType;
    }

    #endregion

    //技能解锁
    public bool UnlockNewSkill()
    {
        bool bo = false;
        int saveLevel = PlayerPrefs.GetInt(SaveSkillLevelFlag + PelnoTra.LPersistentData.lpRoleId);
        // A missing key reads as 0 and is treated as 1, so skills with base level 1 never flag,
        // because 1 < 1 fails.
        saveLevel = saveLevel == 0 ? 1 : saveLevel;
        if (LPersistentData.props == null)
        {
            return false;
        }
        int playerLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        List<SkillProtoShow> l = Singleton<SkillPanelLogic>.Instance.skillActive;
        if (l != null && playerLevel > saveLevel)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (playerLevel >= l[i].m_baseLevel && saveLevel < l[i].m_baseLevel)
                {
                    PlayerPrefs.SetInt(SaveSkillLevelFlag + PelnoTra.LPersistentData.lpRoleId, l[i].m_baseLevel);
                    bo = true;
                    break;
                }
            }
        }
        return bo;
    }

    //存档
    public void SetSaveLevelFlag()
    {
        int saveLevel = PlayerPrefs.GetInt(SaveSkillLevelFlag + PelnoTra.LPersistentData.lpRoleId);
        saveLevel = saveLevel == 0 ? 1 : saveLevel;
        int playerLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        List<SkillProtoShow> l = Singleton<SkillPanelLogic>.Instance.skillActive;
        if (l != null && playerLevel > saveLevel)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (playerLevel >= l[i].m_baseLevel && saveLevel < l[i].m_baseLevel)
                {
                    PlayerPrefs.SetInt(SaveSkillLevelFlag + PelnoTra.LPersistentData.lpRoleId, l[i].m_baseLevel);
                }
            }
        }
    }

    //提升技能
    public bool UpdateLevelLimit()
    {
        bool bo = false;
        List<SkillProtoShow> l = Singleton<SkillPanelLogic>.Instance.skillActive;
        if (l != null)
        {
            if (LPersistentData.props == null)
            {
                return false;
            }
            int playerLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            for (int i = 0; i < l.Count; i++)
            {
                SkillProtoClient skillProto = GetSkillProto(l[i].m_skillID);
                if (skillProto.m_baseData.Unnormal != 1 && playerLevel >= skillProto.m_baseData.BaseLevel)
                {
                    if (SkillCanUpLevel((uint)skillProto.m_baseData.SkillID))
                    {
                        bo = true;
                        break;
                    }
                }
            }
        }
        return bo;
    }

    //技能提升红点+技能解锁---
    public bool ShowSkillRedPoint()
    {
        if (!MainMenuPanel.IsMenuActive(TMenuType.Skill))
        {
            return false;
        }
        return !Singleton<SkillPanelLogic>.Instance.m_skillPanelOpened && (UpdateLevelLimit() || Singleton<SkillPanelLogic>.Instance.UnlockNewSkill());
    }

    /// <summary>
    /// Uses the upgrade row for the skill's current level, or level 1 when m_level is 0. All of
    /// these must hold: the base level is reached, the row exists, the skill points cover
    /// skillcoin_cost, the backpack holds each currency item in its count, and the player level
    /// reaches the row's player_level.
    /// </summary>
    public bool SkillCanUpLevel(uint skillID)
    {
        int playerLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
        if (skillProto != null && playerLevel < skillProto.m_baseData.BaseLevel)
        {
            return false;
        }
        if (skillProto != null)
        {
            Cfgplayer_skills_upgrading temp = null;
            if (skillProto.m_level != 0)
                Cfgplayer_skills_upgrading.GetByIdAndLevel((int)skillID, (int)skillProto.m_level, ref temp);
            else
                Cfgplayer_skills_upgrading.GetByIdAndLevel((int)skillID, 1, ref temp);
            
            bool isEnough = false;
            if (temp == null)
            {
                return false;
            }
            if ((ulong)temp.skillcoin_cost > LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_SkillPoint))
            {
                return false;
            }
            List<Cfgplayer_skills_upgrading.Node> nodes = temp.listCurrency;
            int tempTrue = 0;
            ulong needTemp = 0;
            for (int i = 0; i < nodes.Count; i++)
            {
                needTemp = (uint)nodes[i].count;
                if ((ulong)BackpackInfoManager.GetItemNum((int)ItemFrom.BACKUP, temp.listCurrency[i].ID, true) >= needTemp)
                {
                    tempTrue++;
                }
            }
            // needTemp holds the count of the last node after the loop, so an empty currency list
            // or a zero last count gives false. Example: two nodes needing 3 and 5 with 4 and 5
            // owned give tempTrue 2 and pass.
            isEnough = (needTemp != 0 && tempTrue == nodes.Count);
            return isEnough && playerLevel >= temp.player_level;
        }
        return false;
    }

    /// <summary>
    /// Same checks as SkillCanUpLevel except the backpack currency items, so the add button can
    /// appear when levels and skill points suffice but items are short.
    /// </summary>
    public bool ShowAddBtn(uint skillID)
    {
        int playerLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
        if (skillProto != null && playerLevel < skillProto.m_baseData.BaseLevel)
        {
            return false;
        }
        if (skillProto != null)
        {
            Cfgplayer_skills_upgrading temp = null;
            if (skillProto.m_level != 0)
                Cfgplayer_skills_upgrading.GetByIdAndLevel((int)skillID, (int)skillProto.m_level, ref temp);
            else
                Cfgplayer_skills_upgrading.GetByIdAndLevel((int)skillID, 1, ref temp);
            bool isEnough = false;

            if (temp == null)
            {
                return false;
            }
            if ((ulong)temp.skillcoin_cost > LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_SkillPoint))
            {
                return false;
            }
            isEnough = true;
            return isEnough && playerLevel >= temp.player_level;
        }
        return false;
    }

}
