/*
 * Keeps one character's skill state on the client: cooldowns, the short wait after a press, global
 * cooldown, combo progress, stored charges, and the slot tables for base, passive, active and
 * transform skills. Two cooldowns run side by side. The first is a countdown that Tick lowers in
 * milliseconds. The second is a start timestamp that is compared with the current game time
 * whenever it is read. Server data enters through SetSkillInit, SetSkillInfo and the Set*Infos
 * methods, and SetSkillCD is called when a skill is released. Auto-play reads the same state
 * through GetUsableSkillFromAutoList and NextUsableSkillID. Initialize must run before use, and
 * Destroy nulls the tables, so it must come last.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PelroTo;
using Common;
using Game;
using Network;
using Database;
using PelnoTra;
using Network.Messages;
using Locale;
using PelnoTra.PlayerBT;
using DataType = Common.DataTable.DataType;

namespace PelnoTra
{
	/// <summary>
	/// 职业技能及公共技能冷却时间，队列等相关信息的组件
	/// </summary>
    public class SkillComponent : EntityComponent
    {
        /// <summary>
        /// Exposes the first cooldown table: skill ID to remaining time in milliseconds, which Tick
        /// lowers.
        /// </summary>
        public SkillCDInfo skillCD { get { return m_skillCDInfo; } }
        SkillCDInfo m_skillCDInfo = new SkillCDInfo();

        /// <summary>
        /// Second cooldown table: skill ID to the game time in milliseconds when the cooldown
        /// started. A stored 0 means no cooldown is running.
        /// </summary>
        Common.DataTable m_secondSkillCD = new Common.DataTable();

        /// <summary>
        /// Seeds both cooldowns from a server remaining time, capped at the skill's current m_cd.
        /// It runs before CalSkillCDValue in InitNewSkill, so the cap and the start timestamp use
        /// m_cd as it stood before recalculation. The SetCD signal is only sent when time is left.
        /// </summary>
        private void InitSkillCD(uint skillID, uint skillRemainCD)
        {
            var skill_ID = (int)skillID;
            SkillProtoClient skill = SkillManager.Instance.GetSkillProto(skillID);
            if (skillRemainCD < 0)
            {
                skillRemainCD = 0;
            }
            else if(skillRemainCD > skill.m_cd)
            {
                skillRemainCD = (uint)skill.m_cd;
            }

            // The second cooldown is seeded from the capped value, so both cooldowns report the
            // same remaining time at start.
            InitSecondSkillCD(skillID, skillRemainCD);

            m_skillCDInfo.Set(skill_ID, skillRemainCD);
            if(skillRemainCD > 0)
            {
                Game.Sig.skill.emit_SetCD(owner.code, skill_ID);
            }
        }

        /// <summary>
        /// Reports the larger of the two remaining times, with a negative first value treated as 0.
        /// Example: first 1200 and second 3000 give 3000, so either cooldown alone can keep a skill
        /// blocked.
        /// </summary>
        public double GetSkillCD(int id)
        {
            double firstCd = m_skillCDInfo.GetCD(id);
            if (firstCd < 0)
            {
                firstCd = 0;
            }
            double secondCd = GetSecondSkillCD(id);
            return firstCd > secondCd ? firstCd : secondCd;
        }

        /// <summary>
        /// Copies the second cooldown's live remaining time back into the first table for every
        /// skill that has both. With isReset the second cooldown is zeroed first, so the copied
        /// value is 0 and the UI is told to refresh even though nothing is left.
        /// </summary>
        public void ReInitSkillCD(bool isReset = false)
        {
            if (m_skillCDInfo != null && m_secondSkillCD != null)
            {
                for (int i = 0, count = m_skillCDInfo.items.Count; i < count; i++)
                {
                    SkillCDItem info = m_skillCDInfo.items[i];
                    // Skills with no second cooldown entry are left as they are.
                    if(m_secondSkillCD.Contains(info.id, DataType.None))
                    {
                        if(isReset)
                        {
                            ResetSecondSkillCD(info.id);
                        }
                        double cd = GetSecondSkillCD(info.id);
                        m_skillCDInfo.Set(info.id, cd);
                        // Signals only when there is something to show, or when a reset has just
                        // cleared it.
                        if (cd > 0 || isReset)
                        {
                            Game.Sig.skill.emit_SetCD(owner.code, info.id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 职业技能,第一类冷却
        /// </summary>
        /// <param name="skillProto"></param>
        private void SetFirstSkillCD(SkillProtoClient skillProto)
        {
            // A skill in a cooldown group puts every member of the group on the group's configured
            // time. A skill outside any group gets its own m_cd.
            if (skillProto != null)
            {
                if (skillProto.m_baseData.SkillCoolDownGroup != 0)
                {
                    SetFirstGroupCD(skillProto.m_baseData.SkillCoolDownGroup);
                }
                else
                {
                    m_skillCDInfo.Set(skillProto.m_baseData.SkillID, skillProto.m_cd);
                    Game.Sig.skill.emit_SetCD(owner.code, skillProto.m_baseData.SkillID);
                }
            }
        }

        /// <summary>
        /// 设置一个技能的剩余冷却时间，防止bug发生才加的
        /// </summary>
        public void SetSkillNowCD(uint skillId ,double nowCd)
        {
            var skill_ID = (int)skillId;

            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
            // A skill that is already ready is not touched, so this cannot start a new cooldown.
            if(skillProto != null && GetSkillCD((int)skillId) > 0)
            {
                // The DataType.Double check skips skills whose second cooldown was never stamped.
                if (m_secondSkillCD.Contains((int)skillId, DataType.Double))
                {
                    double cd = GetSecondSkillCD((int)skillId) - nowCd;
                    SetReduceSecondSkillCD((int)skillId, cd);
                }

                if (skillProto != null)
                {
                    if (skillProto.m_baseData.SkillCoolDownGroup != 0)
                    {
                        // For grouped skills nowCd is passed on to every member. A nowCd of 0 or
                        // less falls back to the group's configured time inside SetFirstGroupCD.
                        SetFirstGroupCD(skillProto.m_baseData.SkillCoolDownGroup, nowCd);
                    }
                    else
                    {
                        m_skillCDInfo.Set(skill_ID, nowCd);
                        Game.Sig.skill.emit_SetCD(owner.code, skill_ID);
                    }
                }
            }
        }

        /// <summary>
        /// Puts every skill in cdGroup on the same first cooldown. A positive skillCd wins, and
        /// otherwise the group's configured time is used, so the default of -1 means configured
        /// time. The whole skillProtos map is scanned, so members do not need to be known to this
        /// character.
        /// </summary>
        private void SetFirstGroupCD(int cdGroup, double skillCd = -1)
        {
            var dataMap = SkillManager.Instance.skillProtos;
            CfgskillCDGroup skillCDGroup = CfgskillCDGroup.Get(cdGroup);
            if (dataMap != null && skillCDGroup != null)
            {
                double groupTime = skillCd > 0 ? skillCd : skillCDGroup.time;
                foreach (SkillProtoClient _skillProto in dataMap.Values)
                {
                    if (_skillProto.m_baseData.SkillCoolDownGroup != 0 && _skillProto.m_baseData.SkillCoolDownGroup == cdGroup)
                    {
                        var skill_ID = _skillProto.m_baseData.SkillID;
                        m_skillCDInfo.Set(skill_ID, groupTime);
                        Game.Sig.skill.emit_SetCD(owner.code, skill_ID);
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates m_cd. The order matters: SetSkillCdSpeedUp rebuilds m_cd from m_baseCd, and
        /// SetSpecialCd then scales that result. Because of this, repeated calls do not compound
        /// the reductions.
        /// </summary>
        private void CalSkillCDValue(SkillProtoClient skillProto)
        {
            SetSkillCdSpeedUp(skillProto);
            SetSpecialCd(skillProto);
        }

        /// <summary>
        /// Sets m_cd from m_baseCd. Career value 6 always gets the base time. Active skills whose
        /// class equals the career are multiplied by the SkillMinusCDFactor battle property and
        /// clamped at 0. Example: base 10000 and factor 0.8 give 8000.
        /// </summary>
        private void SetSkillCdSpeedUp(SkillProtoClient skillProto)
        {
            if (skillProto == null)
            {
                return;
            }

            int career = owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
            if (career == 6)
            {
                // This path returns before the speed-up factor is read.
                skillProto.m_cd = skillProto.m_baseCd;
                return;
            }

            if (SkillManager.Instance.IsActiveSkill(skillProto.m_skillType) && skillProto.m_skillClass == (SkillClass)career)
            {
                float skillCDSpeedRate = owner.props.GetBattleProp(AllBattleProp.PriProp_SkillMinusCDFactor);
                float skillCDTime = skillProto.m_baseCd * skillCDSpeedRate;
                skillProto.m_cd = skillCDTime > 0 ? skillCDTime : 0;
            }
            else
            {
                skillProto.m_cd = skillProto.m_baseCd;
            }
        }

        /// <summary>
        /// A non-zero CDFactor is used as a battle-property ID, and m_cd is scaled by one minus
        /// that property. Example: m_cd 8000 and property 0.25 give 6000. A property of 1 or more
        /// clamps m_cd to 0.
        /// </summary>
        private void SetSpecialCd(SkillProtoClient skillProto)
        {
            if(skillProto != null && skillProto.m_baseData.CDFactor != 0)
            {
                float skillCDValue = skillProto.m_cd * (1 - owner.props.GetBattleProp((AllBattleProp)skillProto.m_baseData.CDFactor));
                skillProto.m_cd = skillCDValue > 0 ? skillCDValue : 0;
            }
        }

        /// <summary>
        /// 职业技能,第二类冷却
        /// </summary>
        /// <param name="cdGroup"></param>
        private void SetSecondGroupCD(int cdGroup)
        {
            // Starts the second cooldown for the whole group by stamping the current time on every
            // member.
            SetSecondGroupCD(cdGroup, false, 0);
        }

        /// <summary>
        /// Shortens the second cooldown of every group member by moving each stored start back by
        /// reduceCdTime.
        /// </summary>
        private void SetReduceSecondGroupCD(int cdGroup, double reduceCdTime)
        {
            SetSecondGroupCD(cdGroup, true, reduceCdTime);
        }

        /// <summary>
        /// Shared body for both group paths. The start value is the current time when stamping.
        /// When reducing, each member's own stored start minus reduceCdTime is used, so members
        /// that started at different times keep their offset from each other.
        /// </summary>
        private void SetSecondGroupCD(int cdGroup, bool isReduce, double reduceCdTime)
        {
            double nowTime = 0;
            if (!isReduce)
            {
                nowTime = GameTime.GetNowTimeMillisecond();
            }

            var dataMap = SkillManager.Instance.skillProtos;
            CfgskillCDGroup skillCDGroup = CfgskillCDGroup.Get(cdGroup);
            if (dataMap != null && skillCDGroup != null)
            {
                foreach (SkillProtoClient _skillProto in dataMap.Values)
                {
                    if (_skillProto.m_baseData.SkillCoolDownGroup != 0 && _skillProto.m_baseData.SkillCoolDownGroup == cdGroup)
                    {
                        if (isReduce)
                        {
                            nowTime = m_secondSkillCD.Get<double>(_skillProto.m_baseData.SkillID) - reduceCdTime;
                        }
                        if(m_secondSkillCD != null)
                        {
                            m_secondSkillCD.Set<double>(_skillProto.m_baseData.SkillID, nowTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a remaining time into a start timestamp. Example: m_cd 8000 and remaining 2000
        /// give 6000 already passed, so the start is stored as now minus 6000 and GetSecondSkillCD
        /// later reads 2000. This uses Add, so the skill is expected to have no entry yet.
        /// </summary>
        private void InitSecondSkillCD(uint skillID, uint skillRemainCD)
        {
            var skillSeedCfg = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
            uint passTime = (uint)skillSeedCfg.m_cd - skillRemainCD;
            double nowTime = GameTime.GetNowTimeMillisecond();
            m_secondSkillCD.Add<double>((int)skillID, nowTime - passTime);
        }

        /// <summary>
        /// Remaining second cooldown is m_cd minus the time since the stored start, and never below
        /// 0. Example: start at now minus 3000 with m_cd 8000 gives 5000. A stored 0 reads as
        /// ready. If the skill's proto is missing, the raw elapsed time is returned.
        /// </summary>
        private double GetSecondSkillCD(int id)
        {
            double cdTime = 0;
            if (m_secondSkillCD != null && m_secondSkillCD.Contains(id, DataType.Double))
            {
                cdTime = m_secondSkillCD.Get<double>(id);
                if (cdTime == 0)
                {
                    return 0;
                }
                cdTime = GameTime.GetNowTimeMillisecond() - cdTime;
                SkillProtoClient skillSeedCfg = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
                // A start time in the future cannot be trusted, so the entry is zeroed and the
                // skill reads as ready.
                if (cdTime < 0)
                {
                    ResetSecondSkillCD(id);
                    cdTime = 0;
                }
                else if (skillSeedCfg != null)
                {
                    cdTime = cdTime < skillSeedCfg.m_cd ? skillSeedCfg.m_cd - cdTime : 0;
                }
            }

            return cdTime < 0 ? 0 : cdTime;
        }

        /// <summary>
        /// Zero is the "not cooling" marker that GetSecondSkillCD checks before doing any math.
        /// </summary>
        private void ResetSecondSkillCD(int id)
        {
            m_secondSkillCD.Set<double>(id, 0);
        }

        /// <summary>
        /// 开始第二类冷却计时
        /// </summary>
        /// <param name="id">技能ID或者技能组ID</param>
        private void SetSecondSkillCD(int id)
        {
            if (id == 0)
            {
                return;
            }

            SkillProtoClient skillSeedCfg = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
            if (skillSeedCfg != null) 
            { 
                if (skillSeedCfg.m_baseData.SkillCoolDownGroup != 0)
                {
                    SetSecondGroupCD(skillSeedCfg.m_baseData.SkillCoolDownGroup);
                }
                else
                {
                    m_secondSkillCD.Set<double>(id, GameTime.GetNowTimeMillisecond());
                }
            }
        }

        /// <summary>
        /// 减少一个技能的冷却
        /// </summary>
        /// <param name="skillId"></param>
        private void SetReduceSecondSkillCD(int skillId, double reduceCdTime)
        {
            SkillProtoClient skillSeedCfg = Singleton<SkillManager>.Instance.GetSkillProto((uint)skillId);
            if (skillSeedCfg != null)
            {
                if (skillSeedCfg.m_baseData.SkillCoolDownGroup != 0)
                {
                    SetReduceSecondGroupCD(skillSeedCfg.m_baseData.SkillCoolDownGroup, reduceCdTime);
                }
                else
                {
                    // This reads the existing start, so the skill must already have a second
                    // cooldown entry for the subtraction to be meaningful.
                    m_secondSkillCD.Set<double>(skillId, m_secondSkillCD.Get<double>(skillId) - reduceCdTime);
                }
            }
        }


        /// <summary>
        /// 技能等待时间
        /// </summary>
        SkillCDInfo m_skillWaitCD = new SkillCDInfo();
        /// <summary>
        /// Length of the post-press wait in seconds, since TickSkillWaitCDTime subtracts frame
        /// seconds from it.
        /// </summary>
        private double m_skillWaitCDTime = 0.5;
        /// <summary>
        /// 技能等待时间更新
        /// </summary>
        private void TickSkillWaitCDTime(float elapsedTime)
        {
            if (m_skillWaitCD != null)
            {
                List<SkillCDItem> cdlist = m_skillWaitCD.items;
                for (int i = 0, count = cdlist.Count; i < count; i++)
                {
                    SkillCDItem skillWaitItem = cdlist[i];
                    if (skillWaitItem.cd != -1)
                    {
                        double newCD = skillWaitItem.cd - elapsedTime;
                        if (newCD <= 0)
                        {
                            // Cancelling changes the entry in place rather than removing it, so
                            // the list being iterated keeps its length.
                            CancelSkillWaitCD((uint)skillWaitItem.id);
                        }
                        else
                        {
                            skillWaitItem.cd = newCD;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始技能等待计时
        /// </summary>
        /// <param name="skillId"></param>
        public void SetSkillWaitCD(uint skillId)
        {
            if (m_skillWaitCD != null)
            {
                skillId = TryFindComboFirstSKill(skillId);
                m_skillWaitCD.Set((int)skillId, m_skillWaitCDTime);
            }
        }

        /// <summary>
        /// 是否有效点击，出现一次点击后取消技能等待
        /// </summary>
        /// <param name="skillId"></param>
        public void CancelSkillWaitCD(uint skillId)
        {
            if (m_skillWaitCD != null)
            {
                skillId = TryFindComboFirstSKill(skillId);
                SkillCDItem item = m_skillWaitCD.Get((int)skillId);
                if (item != null && item.cd != -1)
                {
                    item.cd = -1;
                    Game.Sig.skill.emit_CancelSkillWaitCD(skillId, owner);
                }
            }
        }

        /// <summary>
        /// 技能是否在等待状态
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        private bool IsSkillInWaitCD(uint skillId)
        {
            if (m_skillWaitCD != null)
            {
                skillId = TryFindComboFirstSKill(skillId);
                SkillCDItem item = m_skillWaitCD.Get((int)skillId);
                if (item != null && item.cd != -1)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// A skill counts as cooling if its first cooldown is still positive or its second cooldown
        /// has time left.
        /// </summary>
        public bool IsSkillInCD(int skillID)
        {
            return m_skillCDInfo.GetCD(skillID) > 0 || IsSkillInSecondCD(skillID);
        }

        /// <summary>
        /// Skills without a second cooldown entry are never reported as cooling here.
        /// </summary>
        private bool IsSkillInSecondCD(int skillID)
        {
            if(m_secondSkillCD != null && m_secondSkillCD.Contains(skillID, DataType.Double))
            {
                if(GetSecondSkillCD(skillID) > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 全局CD管理
        /// </summary>
        float m_globalCD = 0;
        /// <summary>
        /// Global cooldown, in seconds, set from outside. While it is above 0, IsNotInGlobalCD is
        /// false and combo timers are frozen.
        /// </summary>
        public void SetGlobalCD(float f)
        {
            m_globalCD = f;
        }

        public bool IsNotInGlobalCD()
        {
            return m_globalCD <= 0;
        }

        /// <summary>
        /// Lowers the global cooldown by the frame seconds and clamps it at 0, so IsNotInGlobalCD
        /// becomes true on the frame it runs out.
        /// </summary>
        protected void TickGlobalCD(float elapsedTime)
        {
            if (m_globalCD > 0)
            {
                m_globalCD -= elapsedTime;
                if (m_globalCD < 0)
                {
                    m_globalCD = 0;
                }
            }
        }

        /// <summary>
        /// Time in seconds since the last skill of each combo group was used, keyed by combo group
        /// ID.
        /// </summary>
        SkillCDInfo m_comboskillTime = new SkillCDInfo();
        /// <summary>
        /// The 1-based position of the last used skill in each combo group. NextComboSkillId reads
        /// it to pick the following stage.
        /// </summary>
        Common.DataTable m_comboskillNumber = new Common.DataTable();
        /// <summary>
        /// Seconds after which an unfinished combo starts over from its first skill.
        /// SetComboSkillInvalidTime can replace the default of 5 with a value from configuration.
        /// </summary>
        float m_comboSkillInvalidTime = 5;

        /// <summary>
        /// Restarts the group's combo timer at 0 each time one of its skills is used.
        /// </summary>
        private void SetComboSkillTime(uint comboSkillGroupId)
        {
            m_comboskillTime.Set(comboSkillGroupId, 0);
        }

        /// <summary>
        /// Picks the stage that should follow skillId in its combo. The first stage is the default.
        /// If the group's timer is below the invalid time and a position is recorded, the result is
        /// Skills[position]. Example: Skills [a,b,c] with b last used (position 2) gives c. With c
        /// last used (position 3) the index runs past the end, so the result falls back to a. The
        /// result is 0 when the skill is not a combo skill or the configuration is empty.
        /// </summary>
        public uint NextComboSkillId(uint skillId)
        {
            uint nextCombo = 0;
            int comboId = SkillManager.Instance.GetSkillProto(skillId).m_baseData.ComboID;
            CfgcomboSkill comboSkillConf = CfgcomboSkill.Get(comboId);

            if (m_comboskillTime == null || m_comboskillNumber == null || comboSkillConf == null || !SkillManager.Instance.IsComboSkill(skillId))
            {
                return nextCombo;
            }

            if(comboSkillConf.Skills == null ||comboSkillConf.Skills.Length == 0)
            {
                return nextCombo;
            }

            nextCombo = (uint)comboSkillConf.Skills[0];
            if (m_comboskillTime.GetCD((uint)comboId) < m_comboSkillInvalidTime && m_comboskillNumber.Contains(comboId, DataType.Int))
            {
                int number = m_comboskillNumber.Get<int>(comboId) + 1;
                // With number equal to Length plus one or higher, this fails and the first stage
                // is kept.
                if (comboSkillConf.Skills.Length > number - 1)
                {
                    if (number > 0)
                    {
                        nextCombo = (uint)comboSkillConf.Skills[number - 1];
                    }
                }
            }
            return nextCombo;
        }

        /// <summary>
        /// Combo timers only advance while the global cooldown is 0. Each timer stops growing once
        /// it goes past the invalid time, so it cannot run away while idle.
        /// </summary>
        protected void TickSkillComboTime(float elapsedTime)
        {
            if (m_globalCD <= 0 && m_comboskillTime != null)
            {
                List<SkillCDItem> ccdlist = m_comboskillTime.items;
                for (int i = 0, count = ccdlist.Count; i < count; i++)
                {
                    SkillCDItem comboSkillItem = ccdlist[i];
                    if (comboSkillItem.cd <= m_comboSkillInvalidTime)
                    {
                        comboSkillItem.cd += elapsedTime;
                    }
                }
            }
        }

        /// <summary>
        /// The first use of a group always records position 1, whichever stage was used. Later uses
        /// record the stage's real position, or 0 if the skill is not in the group, and 0 makes
        /// NextComboSkillId return Skills[0].
        /// </summary>
        private void SetComboSkillNumber(uint skillId, uint comboSkillGroupId)
        {
            if (m_comboskillNumber != null)
            {
                if (m_comboskillNumber.Contains((int)comboSkillGroupId, DataType.Int))
                {
                    int index = SkillIndexInComboGroup(skillId, comboSkillGroupId);
                    m_comboskillNumber.Set<int>((int)comboSkillGroupId, index);
                }
                else
                {
                    m_comboskillNumber.Add<int>((int)comboSkillGroupId, 1);
                }
            }
        }

        /// <summary>
        /// The global setup value is read as milliseconds and turned into seconds. Example: "3000"
        /// gives 3. float.Parse throws if the text is not a number.
        /// </summary>
        private void SetComboSkillInvalidTime()
        {
            Cfgglobalsetup expNum = Cfgglobalsetup.Get(comboConfStr);
            if (expNum != null)
            {
                m_comboSkillInvalidTime = float.Parse(expNum.setpara) / 1000;
            }

        }

        const string comboConfStr = "combol_last";

        /// <summary>
        /// 上次分配的空闲主动技能栏位
        /// </summary>
        int slotSpareCount = 0;

        /// <summary>
        /// 缓存逻辑类
        /// </summary>
        Character m_owner;
        /// <summary>
        /// Returns the cached character. It looks it up again from the base owner whenever the
        /// cache is null, dead, has code 0 or has lost its transform, so a respawned or replaced
        /// character is picked up.
        /// </summary>
        public Character owner
        {
            get
            {                
                if (m_owner == null || m_owner.IsDead() || m_owner.code == 0 || m_owner.transform == null)
                {
                    m_owner = base.owner as Character;
                }
                return m_owner;
            }
        }

        /// <summary>
        /// 基本技能栏
        /// </summary>				
        Common.DataTable m_baseInfos = new Common.DataTable();
        /// <summary>
        /// Every skill the character knows, keyed by skill ID and holding SkillInfo values. Slot
        /// tables are keyed by slot index instead.
        /// </summary>
        public Common.DataTable baseInfo { get { return m_baseInfos; } }

        /// <summary>
        /// 被动技能栏
        /// </summary>
        Common.DataTable m_passiveInfo = new Common.DataTable();
        public Common.DataTable passive { get { return m_passiveInfo; } }



        /// <summary>
        /// 主动技能栏
        /// </summary>
        Common.DataTable m_initiativeInfo = new Common.DataTable();
        /// <summary>
        /// Active skill bar, keyed by slot index, holding SkillSlotInfo. The auto-play code walks
        /// slots 1 to 5 of this table.
        /// </summary>
        public Common.DataTable initiative { get { return m_initiativeInfo; } }

        /// <summary>
        /// 变身技能栏
        /// </summary>
        Common.DataTable m_uniqueInfo = new Common.DataTable();
        public Common.DataTable tranformSkill { get { return m_uniqueInfo; } }
        /// <summary>
        /// 挂机技能列表
        /// </summary>
        List<byte> m_hangUpSkillSlot = new List<byte>();
        /// <summary>
        /// Slot indexes chosen for auto-play. The list is saved in PlayerPrefs under a key built
        /// from the role ID.
        /// </summary>
        public List<byte> hangUpSkillSlot { get { return m_hangUpSkillSlot; } }
        /// <summary>
        /// 主动技能开启的格子
        /// </summary>
        List<byte> m_activeOpenSlot = new List<byte>();
        /// <summary>
        /// Counts the active slots the server has opened, not the slots that currently hold a
        /// skill.
        /// </summary>
        public int skillOpenSlot { get { return m_activeOpenSlot.Count; } }
        /// <summary>
        /// 被动技能开启的格子
        /// </summary>
        List<byte> m_passiveOpenSlot = new List<byte>();
        /// <summary>
        /// 变身技能开启的格子
        /// </summary>
        List<byte> m_transformOpenSlot = new List<byte>();
        
        /// <summary>
        /// 主动技能栏最大个数
        /// </summary>
        const int m_lpSkillSlotMax = 5;
        /// <summary>
        /// Lowest active slot index used by the slot scans, which run inclusively from this value
        /// up to m_lpSkillSlotMax.
        /// </summary>
        const int m_lpSkillSlotMin = 1;
        /// <summary>
        /// AddActiveOpenSlot rejects indexes above m_lpSkillSlotMax, and ActiveSlotSpare never
        /// hands out slot 5.
        /// </summary>
        const int m_activeMax = 5;
        /// <summary>
        /// Highest passive slot index that AddPassiveOpenSlot accepts.
        /// </summary>
        const int m_passiveMax = 3;
        /// <summary>
        /// Highest transform slot index that AddTransformOpenSlot accepts.
        /// </summary>
        const int m_transMax = 1;
        SkillPreLoadUtil skillPreLoad = new SkillPreLoadUtil();

        /// <summary>
        /// PlayerPrefs key for the hang-up slot list. SetKey fills it, and it must be set before
        /// ReadHangUpSkillSlot runs.
        /// </summary>
        string m_hangUpSlotkey = string.Empty;

        /// <summary>
        /// Must run after owner props are available. SetKey reads the role ID, and
        /// ReadHangUpSkillSlot depends on the key it builds.
        /// </summary>
        public void Initialize()
        {            
            SetKey();
            ReadHangUpSkillSlot();
            RegisteredRoleDeadEvent();
            skillPreLoad.AddGameMsg();
            SetComboSkillInvalidTime();
        }

        /// <summary>
        /// Only the local player subscribes to level changes and weapon changes. Other characters'
        /// components never react to them.
        /// </summary>
        void RegisteredRoleDeadEvent()
        {
            var character = owner;
            if (character != null && character.IsLocalPlayer())
            {
                Game.Sig.property.slot_AttributeChange_int += OnLevelChange;
                Game.Sig.InputPriority.slot_InputPriorityChange -= InputPriorityChange;
                Singleton<SkillPanelLogic>.Instance.OnWeaponChange += ChangeGeneralSkill;
            }
        }

        /// <summary>
        /// Uninitialize clears m_owner before calling this. The owner getter then looks the
        /// character up again, so the same handlers can still be removed.
        /// </summary>
        void UnRegisteredRoleDeadEvent()
        {
            var character = owner;
            if (character != null && character.IsLocalPlayer())
            {
                Game.Sig.property.slot_AttributeChange_int -= OnLevelChange;
                Game.Sig.InputPriority.slot_InputPriorityChange -= InputPriorityChange;
                Singleton<SkillPanelLogic>.Instance.OnWeaponChange -= ChangeGeneralSkill;
            }
        }

        /// <summary>
        /// A level change can open new active slots, so the ActiveSlotSpare cursor is reset to let
        /// it hand out lower slots again.
        /// </summary>
        private void OnLevelChange(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (type == RolebaseAttribute.Level)
            {
                var character = owner;
                if (character != null && character.IsLocalPlayer())
                {
                    ClearSlotCacheData();
                }
            }
        }
        Network.Messages.SkillInfo m_general = null;
        Network.Messages.SkillInfo m_weaponGeneral = null;

        /// <summary>
        /// The weapon-specific general skill wins over the class default when one is set. Assigning
        /// null is ignored, so the class default can only be replaced, never cleared.
        /// </summary>
        public Network.Messages.SkillInfo generalSkill
        {
            get
            {
                return m_weaponGeneral != null ? m_weaponGeneral : m_general;
            }
            set
            {
                if(value != null)
                {
                    m_general = value;
                }
            }
        }

        /// <summary>
        /// True while the general skill is the class default. ChangeGeneralSkill sets it to false
        /// when a weapon overrides it.
        /// </summary>
        bool m_lockSkillIcon = true;
        public bool getShowSkillIcon
        {
            get
            {
                return m_lockSkillIcon;
            }
        }

        /// <summary>
        /// When the equipped item's subtype differs from the career's normal weapon, the first
        /// skill of the weapon's combo becomes the general skill override. That override has no
        /// remaining cooldown, and the skill icon is unlocked. Otherwise the override is dropped
        /// and the icon is locked. The main panel is refreshed in both cases.
        /// </summary>
        private void ChangeGeneralSkill(int equipID)
        {
            var equip = Cfgequipment.Get(equipID);
            var playerConfig = Cfgplayer_desc.Get(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
            if (equip != null && equip.SubType != playerConfig.weapon)
            {
                var comboSkill = CfgcomboSkill.Get(equip.normal_comboSkill);
                // Only Skills[0] is taken, so the general skill always points at the first stage
                // of the weapon's combo.
                SkillProtoClient skillProto = comboSkill != null ? Singleton<SkillManager>.Instance.GetSkillProto((uint)comboSkill.Skills[0]) : null;
                if (comboSkill != null && skillProto != null)
                {
                    if (m_weaponGeneral == null)
                    {
                        m_weaponGeneral = new Network.Messages.SkillInfo();
                    }
                    m_weaponGeneral.m_id = (uint)skillProto.m_baseData.SkillID;
                    m_weaponGeneral.m_level = skillProto.m_level;
                    m_weaponGeneral.m_remainCD = 0;
                    m_lockSkillIcon = false;
                }
            }
            else
            {
                m_weaponGeneral = null;
                m_lockSkillIcon = true;
            }
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (mainPanel != null)
            {
                mainPanel.m_controlSkill.ChangeSkillLock();
            }
        }

        void InputPriorityChange(int preType, int nowType)
        {
        }

        /// <summary>
        /// UseSkill passes its blackboard's input priority here. Only Normal and UseSkill
        /// priorities let a skill press go through.
        /// </summary>
        bool IsUseSKillCanInput(Blackboard.InputPriorityType nowType)
        {
            return nowType == Blackboard.InputPriorityType.Normal || nowType == Blackboard.InputPriorityType.Normal || nowType == Blackboard.InputPriorityType.UseSkill;
        }

        /// <summary>
        /// Builds the PlayerPrefs key as the role ID followed by "slot", so every role keeps its
        /// own hang-up list.
        /// </summary>
        void SetKey()
        { 
            StringBuilder sb = StringUtils.newStringBuilder;
            sb.Append(owner.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString());
            sb.Append("slot");
            m_hangUpSlotkey = sb.ToString();
        }

		/// <summary>
		/// 组件销毁时调用
		/// </summary>
        public void Uninitialize()
        {
            m_owner = null;
            UnRegisteredRoleDeadEvent();
            skillPreLoad.DelGameMsg();
        }

        /// <summary>
        /// 通过技能ID获取该技能在第几个技能格中
        /// </summary>
        /// <param name="skillID"></param>
        /// <returns></returns>
        public uint GetSlotIndexBySkillID(uint skillID)
        {
            for (int i = 1; i <= 4; i++)
            {
                SkillSlotInfo temp = m_initiativeInfo.Get<SkillSlotInfo>(i);
                if (temp != null && temp.m_skillID == skillID)
                {
                    return temp.m_index;
                }
            }
            return 0;
        }
        #region 技能栏挂机位置操作

        /// <summary>
        /// 读取挂机技能
        /// </summary>
        void ReadHangUpSkillSlot()
        {
            string s = PlayerPrefs.GetString(m_hangUpSlotkey);

            if (!string.IsNullOrEmpty(s) && m_hangUpSkillSlot != null)
            {
                int stindex = s.IndexOf("$");
                while (stindex != -1)
                {
                    string temp = s.Substring(0, stindex);
                    int i = 0;
                    int.TryParse(temp, out i);
                    if (!m_hangUpSkillSlot.Contains((byte)i))
                    {
                        m_hangUpSkillSlot.Add((byte)i);
                    }
                    if (stindex + 1 > s.Length)
                    {
                        break;
                    }
                    s = s.Substring(stindex + 1);
                    stindex = s.IndexOf("$");
                }
                
                Game.Sig.skill.emit_InitiativeHangUpSkillSlot(owner);
            }
        }
        
        /// <summary>
        /// Writes the whole list every time it changes and saves at once, so the stored copy
        /// matches memory after each add or remove.
        /// </summary>
        void WriteHangUpSkillSlot()
        {
            string s = BuildSlotString();
            PlayerPrefs.SetString(m_hangUpSlotkey, s);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns an empty string for an empty list, which ReadHangUpSkillSlot treats as nothing
        /// stored.
        /// </summary>
        string BuildSlotString()
        {
            StringBuilder sb = StringUtils.newStringBuilder;
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Count > 0)
            {
                for (int i = 0; i < m_hangUpSkillSlot.Count;i++)
                {
                    sb.Append(m_hangUpSkillSlot[i].ToString());
                    sb.Append("$");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 增加一个挂机技能
        /// </summary>
        /// <param name="skillSlotIndex"></param>
        public bool AddHangUpSkillSlot(byte skillSlotIndex)
        {
            if (m_hangUpSkillSlot != null && !m_hangUpSkillSlot.Contains(skillSlotIndex))
            {
                m_hangUpSkillSlot.Add(skillSlotIndex);

                WriteHangUpSkillSlot();

                Game.Sig.skill.emit_AddHangUpSkillSlot(skillSlotIndex, owner);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删一个挂机位置
        /// </summary>
        /// <param name="skillSlotIndex"></param>
        /// <returns></returns>
        public bool DelHangUpSkillSlot(byte skillSlotIndex)
        {
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Contains(skillSlotIndex))
            {
                m_hangUpSkillSlot.Remove(skillSlotIndex);


                WriteHangUpSkillSlot();

                Game.Sig.skill.emit_DelHangUpSkillSlot(skillSlotIndex, owner);
                return true;
            }
            return false;
        }
        #endregion
        #region 技能格开启

        /// <summary>
        /// 添加变身技能到栏位
        /// </summary>
        /// <param name="skillId"></param>
        public void AddTransformSkill(uint skillId)
        {
            if(owner.IsLocalPlayer())
            {
                SetSkillInfo((uint)skillId, true);
            }
        }

        public void TargetDisapper(ulong code)
        {

        }

        /// <summary>
        /// 增加一个开启的主动技能格子
        /// </summary>
        /// <param name="slotIndex"></param>
        public void AddActiveOpenSlot(byte slotIndex)
        {
            if (slotIndex > m_lpSkillSlotMax)
            { return; }
            if (!m_activeOpenSlot.Contains(slotIndex))
            {
                m_activeOpenSlot.Add(slotIndex);
                Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.Active, slotIndex, owner);
            }
        }

        /// <summary>
        /// 是否有进入的技能进入挂机技能
        /// </summary>
        /// <param name="info"></param>
        void CheckFirstInToHangUp(List<SkillSlotInfo> info)
        {
            if (info != null && owner != null && owner.props != null && autoDefaultSkillRoleId == owner.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                for (int i = 0; i < info.Count; i++)
                {
                    AddHangUpSkillSlot((byte)info[i].m_index);
                }
            }
            autoDefaultSkillRoleId = 0;
        }

        /// <summary>
        /// Role ID whose next active-slot list should be fully enrolled for auto-play. It is
        /// static, so it is shared by every instance, and CheckFirstInToHangUp resets it to 0 after
        /// one use.
        /// </summary>
        public static ulong autoDefaultSkillRoleId = 0;

        /// <summary>
        /// 增加一个开启的被动技能格子
        /// </summary>
        /// <param name="slotIndex"></param>
        public void AddPassiveOpenSlot(byte slotIndex)
        {
            if (slotIndex > m_passiveMax)
            { return; }
            if (!m_passiveOpenSlot.Contains(slotIndex))
            {
                m_passiveOpenSlot.Add(slotIndex);
                Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.Passive, slotIndex, owner);
            }
        }

        /// <summary>
        /// 增加一个开启的变身技能格子
        /// </summary>
        /// <param name="slotIndex"></param>
        public void AddTransformOpenSlot(byte slotIndex)
        {
            if (slotIndex > m_transMax)
            { return; }
            if (!m_transformOpenSlot.Contains(slotIndex))
            {
                m_transformOpenSlot.Add(slotIndex);
                Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.Unique, slotIndex, owner);
            }
        }
        #endregion
        /// <summary>
        /// 通过技能ID获取该技能在技能组中的位置，如果不是连击技能，则LastSkillSlot为0
        /// </summary>
        /// <param name="skillId">当前技能</param>
        /// <param name="comboSkillGroupId">技能组</param>
        /// <returns>返回值大于0即在技能组中，0则不在技能组中</returns>
        private int SkillIndexInComboGroup(uint skillId, uint comboSkillGroupId)
        {
            int index = 0;
            CfgcomboSkill group = CfgcomboSkill.Get((int)comboSkillGroupId);
            if (group != null && group.Skills != null)
            {
                for (int i = 0; i < group.Skills.Length; i++)
                {
                    if (group.Skills[i] == skillId)
                    {
                        index = i + 1;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Maps any stage of a combo to its first stage, and returns non-combo skills unchanged.
        /// Wait entries, the general skill and m_usedSkillID are keyed by this first stage.
        /// </summary>
        private uint TryFindComboFirstSKill(uint skillId)
        {
            uint tempSkillId = skillId;
            if (SkillManager.Instance.IsComboSkill(skillId))
            {
                CfgcomboSkill group = CfgcomboSkill.Get(SkillManager.Instance.GetSkillProto(skillId).m_baseData.ComboID);
                if (group != null && group.Skills != null && group.Skills.Length != 0)
                {
                    tempSkillId = (uint)group.Skills[0];
                }
            }
            return tempSkillId;
        }

        /// <summary>
        /// 设置显示连击技能
        /// </summary>
        /// <param name="skillId"></param>
        public void SetComboSkill(uint skillId)
        {
            if (SkillManager.Instance.IsComboSkill(skillId))
            {
                uint comboSkillGroupId = (uint)SkillManager.Instance.GetSkillProto(skillId).m_baseData.ComboID;
                Database.CfgcomboSkill comboSkill = Database.CfgcomboSkill.Get((int)comboSkillGroupId);
                if (comboSkill != null)
                {
                    SetComboSkillTime(comboSkillGroupId);
                    SetComboSkillNumber(skillId, comboSkillGroupId);
                }
            }
        }

        /// <summary>
        /// 检测是否有连击技能，有则返回连击技能，否则返回当前技能
        /// 
        /// </summary>
        /// <param name="skillId"></param>
        /// <param name="isAuto">是否是自动释放，如果是则需要判断</param>
        /// <returns></returns>
        public uint CheckComboSkill(uint skillId, bool isAuto = false, Character skillTarget = null)
        {
            uint skillReturnId = skillId;
            if (SkillManager.Instance.IsComboSkill(skillId))
            {
                uint nextCombo = 0;
                nextCombo = NextComboSkillId(skillId);
                if (isAuto && CheckAutoSkillCondition(nextCombo, skillTarget) || CheckSkillCondition(nextCombo, skillTarget))
                {
                    return nextCombo;
                }
            }
            return skillReturnId;
        }

        /// <summary>
        /// 设置被动技能
        /// </summary>
        /// <param name="skillSlotInfos"></param>
        public void SetPassiveInfos(List<SkillSlotInfo> skillSlotInfos)
        {
            Common.DataTable.DataType type = Common.DataTable.DataType.From;
            if (skillSlotInfos != null && m_passiveInfo != null)
            {
                for (int i = 0; i < skillSlotInfos.Count; i++)
                {
                    int index = (int)skillSlotInfos[i].m_index;
                    if (!m_passiveInfo.Contains(index, type))
                    {
                        m_passiveInfo.Add<SkillSlotInfo>(index, skillSlotInfos[i]);
                    }
                }
            }
            Game.Sig.skill.emit_InitPassiveSkillSlotInfo(owner.code);
        }
        /// <summary>
        /// 设置主动技能
        /// </summary>
        /// <param name="skillSlotInfos"></param>
        public void SetInitiativeInfos(List<SkillSlotInfo> skillSlotInfos)
        {
            Common.DataTable.DataType type = Common.DataTable.DataType.From;
            if (skillSlotInfos != null && m_initiativeInfo != null)
            {
                for (int i = 0; i < skillSlotInfos.Count; i++)
                {
                    int index = (int)skillSlotInfos[i].m_index;
                    if (!m_initiativeInfo.Contains(index, type))
                    {
                        m_initiativeInfo.Add<SkillSlotInfo>(index, skillSlotInfos[i]);
                        AddSkillSaveTimeItem(skillSlotInfos[i].m_skillID);
                    }
                }
            }
            else if (m_initiativeInfo != null)
            {
                m_initiativeInfo.Clear();
            }
            CheckFirstInToHangUp(skillSlotInfos);
            Game.Sig.skill.emit_InitInitiativeSkillSlotInfo(owner.code);
            Game.Sig.skill.emit_SkillInfoList(owner);
        }

        /// <summary>
        /// 技能栏上可以放置新添加技能的空闲栏位，没有则返回-1
        /// </summary>
        /// <returns></returns>
        private int ActiveSlotSpare()
        {
            int index = -1;
            for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; i++)
            {
                if (!m_initiativeInfo.Contains(i, Common.DataTable.DataType.From)
                    && i > slotSpareCount && IsActiveSlotOpen((byte)i) && i != 5)
                {
                    index = i;
                    slotSpareCount = index;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Lets ActiveSlotSpare search from the lowest slot again. It is called on level change.
        /// </summary>
        public void ClearSlotCacheData()
        {
            slotSpareCount = 0;
        }
        /// <summary>
        /// 初始化变身技能栏
        /// </summary>
        /// <param name="skillSlotInfos"></param>
        public void SetTransformSkillInfo(List<SkillSlotInfo> skillSlotInfos)
        {
            Common.DataTable.DataType type = Common.DataTable.DataType.From;
            if (skillSlotInfos != null && m_uniqueInfo != null)
            {
                for (int i = 0; i < skillSlotInfos.Count; i++)
                {
                    int index = (int)skillSlotInfos[i].m_index;
                    if (!m_uniqueInfo.Contains(index, type))
                    {
                        m_uniqueInfo.Add<SkillSlotInfo>(index, skillSlotInfos[i]);
                    }
                }
            }
            Game.Sig.skill.emit_InitTransformSkillSlotInfo(owner.code);
        }


        /// <summary>
        /// 设置技能栏技能，增加减少全局技能触发
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="skillSlotInfo">需要变化的技能栏信息</param>
        /// <param name="oldIndex">老位置-拖动用</param> 
        /// <param name="skillType">技能大类型</param> 
        public virtual void SetSkillSlot(uint mark, SkillSlotInfo skillSlotInfo, uint oldIndex, int skillType)
        {
            if (skillSlotInfo == null || m_passiveInfo == null || m_initiativeInfo == null || m_uniqueInfo == null)
                return;
            uint oldSkillId = 0;
            Common.DataTable dataTable = null;
            
            var isTransformSkill = Singleton<SkillManager>.Instance.IsTransformSkill((int)skillSlotInfo.m_skillID);
            if (isTransformSkill)
            {
                dataTable = m_uniqueInfo;
            }
            else if (!SkillManager.Instance.IsActiveSkill((SkillType)skillType))
            {
                dataTable = m_passiveInfo;
            }
            else
            {
                dataTable = m_initiativeInfo;
            }

            SkillSlotInfo skillSlotInfoOld = dataTable.Get<SkillSlotInfo>((int)oldIndex);
            if (skillSlotInfoOld != null)
                oldSkillId = skillSlotInfoOld.m_skillID;

            if (mark == 0) //增加
            {
                // The skill leaving oldIndex loses its charge timer and its charges are reset to 0
                // before the new entry is added. A drag therefore does not carry charges over to
                // the new skill.
                if (Contains(dataTable, oldIndex))
                {
                    ReomveSkillSaveTimeItem(oldSkillId);
                    ClearSkillSaveNumber(oldSkillId);
                    dataTable.Remove((int)oldIndex);
                }
                AddSkillSaveTimeItem(skillSlotInfo.m_skillID);
                AddSkillSlot(dataTable, skillSlotInfo);
            }
            else if (mark == 1) //删除
            {
                // Removal uses the slot index inside skillSlotInfo, not oldIndex.
                ReomveSkillSaveTimeItem(skillSlotInfo.m_skillID);
                ClearSkillSaveNumber(skillSlotInfo.m_skillID);
                dataTable.Remove((int)skillSlotInfo.m_index);
            }

            // Each bar has its own change signal. The checks repeat the table choice above, so the
            // signal always matches the table that was changed.
            if (isTransformSkill)
            {
                Game.Sig.skill.emit_ChangeTransformSkillSlotInfo(owner.code, skillSlotInfo.m_index, mark, oldIndex, oldSkillId, skillSlotInfo.m_skillID);
            }
            else if (!SkillManager.Instance.IsActiveSkill((SkillType)skillType))
            {
                Game.Sig.skill.emit_ChangeSPakillSlotInfo(owner.code, skillSlotInfo.m_index, mark, oldIndex, oldSkillId, skillSlotInfo.m_skillID);
            }
            else
            {
                Game.Sig.skill.emit_ChangeSInkillSlotInfo(owner.code, skillSlotInfo.m_index, mark, oldIndex, oldSkillId, skillSlotInfo.m_skillID);
            }
            dataTable = null;
        }

        /// <summary>
        /// A null table counts as not containing the index.
        /// </summary>
        private bool Contains(Common.DataTable table, uint index)
        {
            bool isExist = false;

            if (table != null)
                isExist = table.Contains((int)index, Common.DataTable.DataType.From);
            return isExist;
        }

        /// <summary>
        /// 检测基本技能栏中是否存在特定技能
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool Contains(uint index)
        {

            return Contains(m_baseInfos, index);
        }

        /// <summary>
        /// Overwrites an occupied slot and adds an empty one, so callers do not need to know which
        /// case applies.
        /// </summary>
        protected virtual void AddSkillSlot(Common.DataTable table, SkillSlotInfo inf)
        {
            if (table != null && inf != null)
            {
                if (table.Contains((int)inf.m_index, Common.DataTable.DataType.From))
                {
                    table.Set<SkillSlotInfo>((int)inf.m_index, inf);
                }
                else
                {
                    table.Add<SkillSlotInfo>((int)inf.m_index, inf);
                }
            }
        }
        /// <summary>
        /// 在服务器回馈技能时在角色内部初始化技能信息
        /// </summary>
        /// <param name="tempList"></param>
        public virtual void SetSkillInit(List<SkillInfo> tempList)
        {
            if (owner != null && tempList != null)
            {
                for (int i = 0; i < tempList.Count; i++)
                {
                    SkillInfo skillInfo = tempList[i];
                    InitNewSkill(skillInfo);
                }
                Game.Sig.skill.emit_SkillInfoList(owner);
            }
        }

        /// <summary>
        /// Takes the skill as the class's general skill when its combo is the career's combo and
        /// the skill is that combo's first stage. The weapon check runs again afterwards, so a
        /// weapon override still wins. Nothing happens if the same skill is already the general
        /// skill.
        /// </summary>
        protected void SetGeneralSkill(SkillInfo skillInfo, int career, SkillProtoClient skillProto)
        {
            if (skillInfo != null && skillProto != null)
            {
                Cfgplayer_desc clazz = Cfgplayer_desc.Get(career);

                // 是否为通用技能
                if (skillProto != null && clazz != null
                    && skillProto.m_baseData.ComboID != 0
                    && skillProto.m_baseData.ComboID == clazz.comboSkillID
                    && skillProto.m_baseData.SkillID == TryFindComboFirstSKill((uint)skillProto.m_baseData.SkillID))
                {
                    if (generalSkill == null || generalSkill.m_id != skillProto.m_baseData.SkillID)
                    {
                        generalSkill = skillInfo;
                        ChangeGeneralSkill(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin));
                    }
                }
            }
        }

        /// <summary>
        /// 从技能属性里移除技能
        /// </summary>
        /// <param name="skillId">技能ID</param>
        protected void RemoveSkill(uint skillId)
        {
            int sId = (int)skillId;
            m_baseInfos.Remove(sId);
            m_skillCDInfo.Remove(sId);
            m_secondSkillCD.Remove(sId);

            ReomveSkillSaveTimeItem(skillId);
            ClearSkillSaveNumber(skillId);
        }

        /// <summary>
        /// 初始化不进入技能栏的技能信息，如公共技能、战法等，和主动技能进技能栏一样也可放到技能池（技能属性）里
        /// </summary>
        /// <param name="skillInfo"></param>
        private bool InitNewSkill(SkillInfo skillInfo)
        {
            bool isSkill = false;
            if (skillInfo != null)
            {
                SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillInfo.m_id);
                int career = owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
                if (skillProto != null && IsSkillClassValid(skillProto.m_skillClass))
                {
                    skillProto.m_level = skillInfo.m_level;
                    m_baseInfos.Add<SkillInfo>((int)skillInfo.m_id, skillInfo);
                    InitSkillCD(skillInfo.m_id, skillInfo.m_remainCD);
                    CalSkillCDValue(skillProto);
                    AddSkillSaveNumberItem(skillInfo.m_id);


                    if (skillProto.m_skillClass != SkillClass.NormalSkill)
                    {
                        SetGeneralSkill(skillInfo, career, skillProto);
                    }
                    isSkill = true;
                }
            }

            return isSkill;
        }

        /// <summary>
        /// A skill class fits if it equals the career number or is one of the shared classes:
        /// initiative talent, passive talent, transform or general.
        /// </summary>
        private bool IsSkillClassValid(SkillClass skillClass)
        {
            int career = owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
            return career == (int)skillClass || skillClass == SkillClass.InitiativeTalent || skillClass == SkillClass.PassiveTalent || skillClass == SkillClass.Transform || skillClass == SkillClass.GeneralSkill;
        }

        /// <summary>
        /// Looks for a skill whose own auto condition is met. The first pass takes the first
        /// matching active-bar skill. For Player owners, a second pass over all local skill protos
        /// may replace it, but only with a strictly lower condition type, which is treated as
        /// higher priority. It returns 0 when nothing matches.
        /// </summary>
        private int GetSkillByAutoSkillCondition(Character skillTarget = null)
        {
            int useID = 0;
            int outRank;
            int lastRank = int.MaxValue;

            SkillManager skillManager = Singleton<SkillManager>.Instance;
            if (m_initiativeInfo != null)
            {
                // This loop starts at index 0 and stops before GetArrayCount, while the other slot
                // scans run from 1 to 5.
                for (int i = 0; i < m_initiativeInfo.GetArrayCount(); i++)
                {
                    if (m_initiativeInfo.Contains(i, DataType.From))
                    {
                        SkillProtoClient spc = skillManager.GetSkillProto(m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID);
                        if (CanAutoUseSkill(spc, out outRank, lastRank, skillTarget))
                        {
                            lastRank = outRank;
                            useID = spc.m_baseData.SkillID;
                            break;
                        }
                    }
                }
            }

            var p = owner as Player;
            if (p != null)
            {
                List<SkillProtoClient> skillProtos = skillManager.localPlayerSkillProtos;
                for (int i = 0; i < skillProtos.Count; i++)
                {
                    SkillProtoClient spc = skillProtos[i];
                    if (CanAutoUseSkill(spc, out outRank, lastRank, skillTarget))
                    {
                        lastRank = outRank;
                        useID = spc.m_baseData.SkillID;
                        break;
                    }
                }
            }
            return useID;
        }

        /// <summary>
        /// AutoSkillCondition is a pair [type, value]. Type 0, type 999, or an empty pair disables
        /// it, as do Unnormal 3 and a failed CheckSkillValid. Type is written to the out parameter,
        /// and it must be below compareType. The types mean: 1, target farther than value; 2, buff
        /// with ID value absent; 3, pet with ID value absent; 4, HP percent below value; 5, target
        /// closer than value. Example: type 4 with value 30 fires at 25 percent HP.
        /// </summary>
        private bool CanAutoUseSkill(SkillProtoClient spc, out int type, int compareType, Character skillTarget = null)
        {
            type = 0;
            var condition = spc.m_baseData.AutoSkillCondition;
            if (condition == null || condition.Length == 0 || condition[0] == 0 || condition[0] == 999)
            {//条件无效
                return false;
            }

            if (spc.m_baseData.Unnormal == 3)
            { // 战宠技能
                return false;
            }

            if(!CombatUtil.CheckSkillValid(owner, spc))
            { //技能是否发动有效
                return false;
            }

            type = (int)spc.m_baseData.AutoSkillCondition[0];
            if (type >= compareType)
            {//优先级
                return false;
            }
            float conditionValue = spc.m_baseData.AutoSkillCondition[1];

            switch (type)
            {
                case 1:
                    if (skillTarget == null)
                    {
                        return false;
                    }
                    if (Vector2.Distance(owner.position2d, skillTarget.position2d) > conditionValue)
                    { 
                        return true;
                    }
                    break;
                case 2:
                    if (m_owner.buffCache.FindBuffByID((int)conditionValue) == null)
                    {
                        return true;
                    }
                    
                    break;
                case 3:
                    if (!m_owner.CheckPetExsitByID((int)conditionValue))
                    {
                        return true;
                    }
                    break;
                case 4:
                    if (m_owner.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) < conditionValue)
                    {
                        return true;
                    }
                    break;
                case 5:
                    if (skillTarget == null)
                    {
                        return false;
                    }
                    if (Vector2.Distance(owner.position2d, skillTarget.position2d) < conditionValue)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// First stage of the last active or general skill released. SetSkillCD sets it, and
        /// auto-play moves on from its slot.
        /// </summary>
        uint m_usedSkillID;
        /// <summary>
        /// Slot of m_usedSkillID. It is looked up again each time because slots can change.
        /// </summary>
        int m_usedSkillSlot;

        /// <summary>
        /// 获取下一个可释技能ID
        /// </summary>
        /// <returns></returns>
        public int NextUsableSkillID(Character skillTarget = null)
        {
            int id = 0;
            id = GetSkillByAutoSkillCondition(skillTarget);
            if (id == 0 && IsMayExistUsableSkill())
            { // 满足技能发动条件一定有技能会触发
                if (m_usedSkillID != 0 && m_usedSkillID != generalSkill.m_id)
                {
                    //m_usedSkillID有可能通过增删技能导致技能格有变动，这种情况下根据m_usedSkillID重新计算m_usedSkillSlot
                    m_usedSkillSlot = FindSkillSlotByID(m_usedSkillID);
                }

                id = MinNextHangSlotSkillID(m_usedSkillSlot, skillTarget);

                if (id == 0)
                {
                    if (SkillManager.Instance.IsComboSkill(m_usedSkillID))
                    {
                        uint comboSkillId = CheckComboSkill(m_usedSkillID, true);
                        if (m_usedSkillID != comboSkillId && comboSkillId != 0)
                        {
                            id = (int)comboSkillId;
                        }
                    }
                }
                if (id != 0)
                {
                    id = (int)CheckComboSkill((uint)id, true, skillTarget);
                }                
            }
            return id;
        }

        /// <summary>
        /// 判断当前等级是否存在可用的挂机技能，根本判断条件是技能槽的状态（开启且挂机）
        /// </summary>
        /// <returns></returns>
        private bool IsMayExistUsableSkill()
        {
            return m_hangUpSkillSlot != null && m_hangUpSkillSlot.Count > 0 && m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0;
        }

        /// <summary>
        /// Returns the slot's m_index for the skill, or 0 when the skill is not on the active bar.
        /// </summary>
        private int FindSkillSlotByID(uint skillID)
        {
            int sl = 0;
            if (m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0)
            {
                for (int i = 1; i <= m_initiativeInfo.GetArrayCount(); i++)
                {
                    if (m_initiativeInfo.Contains(i, DataType.From) && m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID == skillID)
                    {
                        sl = (int)m_initiativeInfo.Get<SkillSlotInfo>(i).m_index;
                        break;
                    }
                }
            }
            return sl;
        }

        /// <summary>
        /// 根据技能ID查找，该ID对应的技能槽，在服务器增加、修改技能时本地以此来维护一个最新信息
        /// </summary>
        /// <param name="skillID"></param>
        /// <returns></returns>
        protected int FindSlotIndexByID(uint skillID)
        {
            int sl = -1;
            if (m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0)
            {
                for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; i++)
                {
                    if (m_initiativeInfo.Contains(i, DataType.From) && m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID == skillID)
                    {
                        sl = i;
                        break;
                    }
                }
            }
            return sl;
        }

        /// <summary>
        /// Walks the hang-up slots in round-robin order in four passes. Normal-priority skills come
        /// before LowestPriority skills, and within each level the slots after preSkillSlot are
        /// tried first, then the slots at or before it. The result is 0 when no pass finds
        /// anything.
        /// </summary>
        private int MinNextHangSlotSkillID(int preSkillSlot, Character skillTarget = null)
        {
            int skill = 0;
            if (m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0)
            {
                //后优先级
                skill = AfterSlotSkillID(preSkillSlot, false, skillTarget);

                if (skill == 0)
                {//前优先级
                    skill = BeforeSlotSkillID(preSkillSlot, false, skillTarget);
                }
            }
            if (skill == 0)
            {
                //后低优先级
                skill = AfterSlotSkillID(preSkillSlot, true, skillTarget);

                if (skill == 0)
                {//前低优先级
                    skill = BeforeSlotSkillID(preSkillSlot, true, skillTarget);
                }
            }
            return skill;
        }

        /// <summary>
        /// Unique skills are only used automatically when the local player's blackboard allows it.
        /// Every other skill passes.
        /// </summary>
        private bool CheckUniqueSkill(int skill)
        {
            bool unique = true;
            if (Singleton<SkillManager>.Instance.IsUniqueSKill((uint)skill) && LPersistentData.localPlayer != null)
            {
                unique = (LPersistentData.localPlayer.actionCmdController as PlayerController).blackboard.autoUseUniqueFlag;
            }
            return unique;
        }

        /// <summary>
        /// Picks the eligible slot nearest after preSkillSlot, using the smallest positive offset.
        /// Example: preSkillSlot 2 with eligible slots 1, 3 and 4 picks 3.
        /// </summary>
        private int AfterSlotSkillID(int preSkillSlot, bool LowestPriority, Character skillTarget = null)
        {
            int useSkill = 0;
            int minIndex = int.MaxValue;
            for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; i++)
            {
                if (m_initiativeInfo.Contains(i, DataType.From))
                {
                    int t = (int)((uint)m_initiativeInfo.Get<SkillSlotInfo>(i).m_index - preSkillSlot);
                    if (IsFitNextSlotCondition(m_initiativeInfo.Get<SkillSlotInfo>(i), LowestPriority, skillTarget)
                        && t > 0 && t < minIndex && CheckUniqueSkill((int)m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID))
                    {
                        minIndex = t;
                        useSkill = (int)m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID;
                    }
                }
            }
            return useSkill;
        }

        /// <summary>
        /// A slot qualifies when it is in the hang-up list, its skill passes the auto checks, its
        /// combo resolves to a skill, and its LowestPriority flag matches the pass being run.
        /// </summary>
        private bool IsFitNextSlotCondition(SkillSlotInfo skillInfo, bool LowestPriority, Character skillTarget = null)
        {
            SkillProtoClient skill = SkillManager.Instance.GetSkillProto(skillInfo.m_skillID);
            return IsHangUpSkillSlot((byte)skillInfo.m_index) && CheckAutoSkillCondition(skillInfo.m_skillID, skillTarget)
                && ComboSkillValid(skillInfo.m_skillID, skillTarget) && CheckPriority(LowestPriority, skill);
        }

        private bool ComboSkillValid(uint skillId, Character skillTarget = null)
        {
            return CheckComboSkill(skillId, true, skillTarget) != 0;
        }

        /// <summary>
        /// LowestPriority equal to 1 puts a skill in the low-priority passes. Any other value puts
        /// it in the normal ones. A missing proto never qualifies.
        /// </summary>
        private bool CheckPriority(bool LowestPriority, SkillProtoClient skillProto)
        {
            return skillProto != null && LowestPriority == (skillProto.m_baseData.LowestPriority == 1);
        }

        /// <summary>
        /// Adds the configuration check, which rejects skills marked 999, on top of the plain
        /// usability check.
        /// </summary>
        public bool CheckAutoSkillCondition(uint skillId, Character skillTarget = null)
        {
            return CheckSkillCondition(skillId, skillTarget) && CheckAutoSkillConf(skillId, skillTarget);
        }

        /// <summary>
        /// Usable means CombatUtil accepts the skill, no press wait is running, and the target is
        /// valid. No target counts as valid.
        /// </summary>
        private bool CheckSkillCondition(uint skillId, Character skillTarget = null)
        {
            bool isSkillValid = CombatUtil.CheckSkillValid(owner, skillId);
            bool isOffCooldown = !IsSkillInWaitCD(skillId);
            bool isTargetValid = skillTarget == null || CombatUtil.IsMainTargetValid(owner, skillId, skillTarget);
            return isSkillValid && isOffCooldown && isTargetValid;
        }

        /// <summary>
        /// Fails when the proto is missing or when its first condition value is 999 with at least
        /// two entries. Such skills are left out of auto-play.
        /// </summary>
        private bool CheckAutoSkillConf(uint skillId, Character skillTarget = null)
        {
            bool check = true;
            SkillProtoClient skill = SkillManager.Instance.GetSkillProto(skillId);
            if (skill != null)
            {
                if (skill.m_baseData.AutoSkillCondition != null && skill.m_baseData.AutoSkillCondition.Length > 1 && (int)skill.m_baseData.AutoSkillCondition[0] == 999)
                {
                    check = false;
                }
            }
            else
            {
                check = false;
            }
            return check;
        }

        /// <summary>
        /// Wraps around. Among eligible slots at or before preSkillSlot it picks the one farthest
        /// back, and because of &gt;= a tie goes to the later scan. Example: preSkillSlot 3 with
        /// eligible slots 1, 2 and 3 gives offsets -2, -1 and 0, so slot 1 is chosen and the
        /// rotation starts over from the front.
        /// </summary>
        private int BeforeSlotSkillID(int preSkillSlot, bool LowestPriority, Character skillTarget = null)
        {
            int maxIndex = 0;
            int useSkill = 0;
            for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; i++)
            {
                if (m_initiativeInfo.Contains(i, DataType.From))
                {
                    int t = (int)((uint)m_initiativeInfo.Get<SkillSlotInfo>(i).m_index - preSkillSlot);
                    if (t <= 0 && System.Math.Abs(t) >= maxIndex
                        && IsFitNextSlotCondition(m_initiativeInfo.Get<SkillSlotInfo>(i), LowestPriority, skillTarget)
                        && CheckUniqueSkill((int)m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID))
                    {
                        maxIndex = System.Math.Abs(t);
                        useSkill = (int)m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID;
                    }
                }
            }
            return useSkill;
        }
        /// <summary>
        /// 添加新技能
        /// </summary>
        /// <param name="skillId">技能id</param>
        /// <param name="isNew">是否为新技能</param>
        /// <param name="playerLevel">学习该技能所需要的等级</param>
        public virtual void SetSkillInfo(uint skillId, bool isNew = true, uint playerLevel = 0)
        {
            if (skillId == 0 || m_baseInfos.Contains((int)skillId, DataType.From))
            { return; }
            SkillInfo skillInfo = new SkillInfo();
            skillInfo.m_id = skillId;
            skillInfo.m_level = 1;
            skillInfo.m_remainCD = 0;

            //弹出学习新技能的提示
            if (owner.IsLocalPlayer() && isNew)
            {
                Singleton<SkillPanelLogic>.Instance.ShowGetSkillTip(skillId);
            }

            InitNewSkill(skillInfo);

            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            if (skillProto != null)
            {
                if (skillProto.m_skillClass == SkillClass.Transform)
                {
                    Singleton<SkillPanelLogic>.Instance.AddTransformSkill(skillId);
                }

                if (owner.IsLocalPlayer())
                {
                    // Auto-placement skips general and transform skills, skills already on the
                    // bar, skills that conflict with one on the bar, hidden skills, and Unnormal
                    // values 1, 2 and 6.
                    if (SkillManager.Instance.IsActiveSkill(skillProto.m_skillType)
                        && skillProto.m_skillClass != SkillClass.GeneralSkill
                        && !SkillManager.Instance.IsTransformSkill(skillProto.m_baseData.SkillID)
                        && !IsActiveSlotContain(skillId)
                        && IsAlreadyExistGroup(m_initiativeInfo, skillProto) == null
                        && skillProto.m_baseData.Hiden != 1
                        && skillProto.m_baseData.Unnormal != 1
                        && skillProto.m_baseData.Unnormal != 2
                        && skillProto.m_baseData.Unnormal != 6
                        )
                    {//自动放到技能栏或者替换到技能栏
                     //在GS发的初始化信息组里如果有技能,则自动放技能栏,自动加挂机位置

                        int index = 0;
                        // Unnormal 3 always goes to slot 5, which is the slot ActiveSlotSpare
                        // never hands out.
                        if (skillProto.m_baseData.Unnormal == 3)//宠物技能
                        {
                            index = 5;
                        }
                        else
                        {
                            index = ActiveSlotSpare();//返回空闲栏位,-1表示没有空闲栏位
                        }
                        if (index > 0)
                        {
                            Network.Messages.U2GS_ChangeSkillSlotRequest product = new Network.Messages.U2GS_ChangeSkillSlotRequest();
                            Network.Messages.SkillSlotInfo slotInfo = new Network.Messages.SkillSlotInfo();
                            slotInfo.m_index = (uint)index;
                            slotInfo.m_skillID = skillInfo.m_id;
                            if (skillProto != null)
                            {
                                product.m_skillType = (sbyte)skillProto.m_skillType;
                                product.m_changeType = 0;
                                product.m_changeSkillInfo = slotInfo;
                                Network.Networker.Instance.SendMessage(product);

                                AddHangUpSkillSlot((byte)index);
                            }
                        }
                    }

                }

                Game.Sig.skill.emit_SkillInfo(owner.code, skillInfo.m_id, playerLevel);
            }
        }

        /// <summary>
        /// Returns a different proto on the bar that shares this skill's non-zero ConflictSkill
        /// value, or null. SetSkillInfo uses this to avoid auto-placing two conflicting skills.
        /// </summary>
        public SkillProtoClient IsAlreadyExistGroup(Common.DataTable slotSkill, SkillProtoClient skillProto)
        {
            SkillProtoClient skillAlreayInSlot = null;
            if (slotSkill != null)
            {
                for (int i = 0; i < slotSkill.GetArrayCount(); i++)
                {
                    if (slotSkill.Contains(i, DataType.From))
                    {
                        SkillProtoClient proto = SkillManager.Instance.GetSkillProto(slotSkill.Get<SkillSlotInfo>(i).m_skillID);
                        if (skillProto.m_baseData.ConflictSkill != 0
                            && proto.m_baseData.ConflictSkill == skillProto.m_baseData.ConflictSkill
                            && proto != skillProto)
                        {
                            skillAlreayInSlot = proto;
                            break;
                        }
                    }
                }
            }
            return skillAlreayInSlot;
        }

        /// <summary>
        /// Returns the known skill's level, or 0 if the skill is not known.
        /// </summary>
        public uint GetSkillInfo(int id)
        {
            uint skillLevel = 0;
            if (m_baseInfos != null && m_baseInfos.Contains(id, DataType.From))
            {
                skillLevel = m_baseInfos.Get<SkillInfo>(id).m_level;
            }
            return skillLevel;
        }

        /// <summary>
        /// 引擎调用释放了一个技能
        /// </summary>
        /// <param name="id"></param>
        public void SetSkillCD(int id)
        {
            if (id == 0)
            {
                return;
            }
            if (generalSkill == null)
            {
                return;
            }

            uint skillId = TryFindComboFirstSKill((uint)id);

            SkillProtoClient skillTemp = SkillManager.Instance.GetSkillProto(skillId);
            if (skillTemp != null)
            {
                if (skillId == generalSkill.m_id)
                {
                    m_usedSkillID = skillId;
                }
                else if (SkillManager.Instance.IsActiveSkill(skillTemp.m_skillType) && skillTemp.m_baseData.Hiden == 0)
                {
                    m_usedSkillID = skillId;
                }
            }

            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto((uint)id);
            if (skillProto != null)
            {
                CalSkillCDValue(skillProto);
                // Using the skill ends its press wait, so the wait cannot outlast the real
                // cooldown.
                CancelSkillWaitCD((uint)id);
                SetSecondSkillCD(id);
                SetFirstSkillCD(skillProto);
            }
        }

        /// <summary>
        /// Clears and nulls the slot, cooldown, combo and charge stores. Tick and most other
        /// members read these fields, so this must be the last call on the component.
        /// </summary>
        public void Destroy()
        {
            if (m_owner != null)
            {
                m_owner = null;
            }
            m_baseInfos.Clear();
            m_passiveInfo.Clear();
            m_uniqueInfo.Clear();
            m_initiativeInfo.Clear();
            m_skillCDInfo.Clear();
            m_skillWaitCD.Clear();

            m_hangUpSkillSlot.Clear();
            m_comboskillTime.Clear();
            m_comboskillNumber.Clear();

            m_skillSaveNumber.Clear();
            m_skillSaveTime.Clear();

            m_baseInfos = null;
            m_passiveInfo = null;
            m_uniqueInfo = null;
            m_initiativeInfo = null;
            m_skillCDInfo = null;
            m_skillWaitCD = null;

            m_hangUpSkillSlot = null;
            m_comboskillTime = null;
            m_comboskillNumber = null;

            m_skillSaveNumber = null;
            m_skillSaveTime = null;

        }

        /// <summary>
        /// 根据技能ID释放技能
        /// </summary>
        /// <param name="id"></param>
        public void UseSkill(uint id, bool isPlayerPress = false)
        {
            // The local variable hides the owner property. The checks below go through
            // owner.skills on the LocalPlayer rather than through this instance's fields.
            var owner = this.owner as LocalPlayer;

            if (owner == null || owner.actionCmdController == null || owner.skills == null || owner.skills.IsSkillInWaitCD(id))
            { return; }

            if (owner.IsDead())
            {
                return;
            }

            // The general skill bypasses the cooldown message so a basic attack press is never
            // refused here.
            if (owner.skills.IsSkillInCD((int)id) && id != owner.skills.generalSkill.m_id)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.skill_inCoolDown), null, null, 0, MsgPriority.Low, true, true);
                return;
            }

            PlayerController cmdController = owner.actionCmdController as PlayerController;
            if (cmdController == null)
            {
                return;
            }

            Blackboard bd = cmdController.blackboard;
            if (bd == null || !IsUseSKillCanInput(bd.inputTypePriority))
            {
                return;
            }

            id = owner.skills.CheckComboSkill(id, false);
            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(id);
            CombatUtil.ClearCombatMsg();

            // An invalid skill shows the system message unless it is a trigger skill. A direct
            // player press then falls back to the general skill, while other presses go on with
            // the invalid ID and are stopped by the checks below.
            if (skillProto == null || !(CombatUtil.CheckSkillValid(owner, id)))
            {
                if (!SkillManager.Instance.IsTriggerSkill(skillProto))
                {
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, owner);
                }

                if (isPlayerPress)
                {//玩家指定放技能
                    id = generalSkill.m_id;
                    skillProto = SkillManager.Instance.GetSkillProto(id);
                }
            }

            bd.Write_BreakSkillFlag(false);
            bd.Erase_SkillTargets();
            bd.Write_CacheSkillID(id);

            Character target = null;
            if (bd.curClicked is Character)
            {
                target = bd.curClicked as Character;
            }
            else if (bd.attackTarget != null)
            {
                target = bd.attackTarget;
            }
            else if (bd.selectedEntity is Character)
            {
                target = bd.selectedEntity as Character;
            }
            else if (bd.lockedTarget != null)
            {
                target = bd.lockedTarget;
            }

            // 缓存技能的目标不满足条件，采用自动选择
            if(target == null || !CombatUtil.IsMainTargetValid(owner, id, target))
            {
                target = CombatUtil.GetAttackableTarget(owner, id, float.MaxValue);
            }

            owner.ClearCurrentSelection();

            List<Character> skillTargets = CombatUtil.MatchSkillTarget(owner, id, target);
            // Lock skills need at least one matched target, and every skill must pass the state
            // check. If not, the pending combat is erased and nothing is written.
            if (SkillManager.Instance.IsLockSkill(id)
             && (skillTargets == null || skillTargets.Count == 0)
            || !CombatUtil.CheckStateValid(owner, skillProto))
            {
                if (!SkillManager.Instance.IsTriggerSkill(skillProto))
                {
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, owner);
                }
                bd.EraseCurrCombat();
                return;
            }

            skillProto.m_isHandClick = isPlayerPress;
            // A direct press on a non-trigger skill clears the controller's queue and stops the
            // action in progress, so the new skill takes over at once.
            if (isPlayerPress && !SkillManager.Instance.IsTriggerSkill(skillProto))
            {
                StopAction(bd);
            }

            bd.Erase_SelectObjectHandleFlag();
            bd.Erase_ObjectSelected();
            bd.Write_UseSkillProto(skillProto);
            bd.Erase_LockedTarget();
            bd.Write_LockedTarget(target);
            bd.Erase_AttackTarget();
            bd.Write_SkillTargets(skillTargets);
            bd.Write_AttackTarget(target);
            bd.Write_RadiusCombatDistance(0.8f);
        }

        /// <summary>
        /// Clears queued commands first, then stops any running action.
        /// </summary>
        void StopAction(Blackboard bd)
        {
            if (bd != null)
            {
                PlayerController cmd = bd.controller;
                if (cmd != null)
                {
                    cmd.Clear();
                    if (cmd.IsActionExecuting())
                    {
                        cmd.StopAction();
                    }
                }
            }
        }

        /// <summary>
        /// 获取自动挂机技能
        /// </summary>
        /// <returns></returns>
        public uint GetUsableSkillFromAutoList(Character skillTarget = null)
        {
            if(generalSkill == null)
            {
                return 0;
            }

            uint useskill = (uint)NextUsableSkillID(skillTarget);
            if (useskill == 0)
            {
                useskill = CheckComboSkill(generalSkill.m_id, true);
                SkillProtoClient sp = SkillManager.Instance.GetSkillProto(useskill);
                if (!CombatUtil.CheckSkillValid(owner, sp))
                {
                    useskill = 0;
                }
                
            }
            if (useskill != 0)
            {
                SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(useskill);
                if (skillProto != null)
                {
                    skillProto.m_isHandClick = false;//这里会影响deadskill，deadskill不应该区分是不是自动的
                }
            }
            return useskill;
        }

        /// <summary>
        /// 是否为挂机技能栏
        /// </summary>
        /// <param name="skillSlotIndex">技能栏位置</param>
        /// <returns></returns>
        public bool IsHangUpSkillSlot(byte skillSlotIndex)
        {
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Count > 0)
            {
                for (int i = 0; i < m_hangUpSkillSlot.Count; i++)
                {
                    if (m_hangUpSkillSlot[i] == skillSlotIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 某个技能是否是托管技能
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public bool IsHangUpSkill(uint skillId)
        {   
            if (m_hangUpSkillSlot != null && m_initiativeInfo != null)
            {
                for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; ++i)
                {
                    if (m_initiativeInfo.Contains(i, DataType.From))
                    {
                        SkillSlotInfo slotInfo = m_initiativeInfo.Get<SkillSlotInfo>(i);
                        if (slotInfo != null)
                        {
                            for (int j = 0; j < m_hangUpSkillSlot.Count; j++)
                            {
                                if (m_hangUpSkillSlot[j] == slotInfo.m_index)
                                {
                                    if (skillId == slotInfo.m_skillID)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 服务器发的主动技能开启格子是否已开启
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool IsActiveSlotOpen(byte slotIndex)
        {
            for (int i = 0; i < m_activeOpenSlot.Count; i++)
            {
                if (m_activeOpenSlot[i] == slotIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 服务器发的被动技能开启格子是否已开启
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool IsPassvieSlotOpen(byte slotIndex)
        {
            for (int i = 0; i < m_passiveOpenSlot.Count; i++)
            {
                if (m_passiveOpenSlot[i] == slotIndex)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 服务器发的变身技能开启格子是否已开启
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool IsTransformSlotOpen(byte slotIndex)
        {
            for (int i = 0; i < m_transformOpenSlot.Count; i++)
            {
                if (m_transformOpenSlot[i] == slotIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 主动技能栏是否已经有该技能
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public bool IsActiveSlotContain(uint skillId)
        {
            bool found = false;
            for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; ++i)
            {
                if (m_initiativeInfo.Contains(i, DataType.From))
                {
                    SkillSlotInfo slotInfo = m_initiativeInfo.Get<SkillSlotInfo>(i);
                    if (slotInfo != null && slotInfo.m_skillID == skillId)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// 是否已经存在相同变身技能
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public bool IsTransformSlotContain(uint skillId)
        {
            bool found = false;
            for (int i = 0; i < m_uniqueInfo.GetArrayCount(); i++)
            {
                if (m_uniqueInfo.Contains(i, DataType.From))
                {
                    SkillSlotInfo slotInfo = m_uniqueInfo.Get<SkillSlotInfo>(i);
                    if (slotInfo != null && slotInfo.m_skillID == skillId)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// 是否已经存在相同被动技能
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public bool IsPassiveSlotContain(uint skillId)
        {
            bool found = false;
            for (int i = 0; i < m_passiveInfo.GetArrayCount(); i++)
            {
                if (m_passiveInfo.Contains(i, DataType.From))
                {
                    SkillSlotInfo slotInfo = m_passiveInfo.Get<SkillSlotInfo>(i);
                    if (slotInfo != null && slotInfo.m_skillID == skillId)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// 定时更新
        /// </summary>
        /// <param name="elapsedTime"></param>
        public void Tick(float elapsedTime)
        {
            elapsedTime = Time.deltaTime;

            float et = elapsedTime * 1000;
            m_skillCDInfo.Update(et);

            TickGlobalCD(elapsedTime);
            TickSkillComboTime(elapsedTime);
            TickSkillWaitCDTime(elapsedTime);

            TickSkillTimeSave(elapsedTime);
        }

        /// <summary>
        /// Stored charges per count-limited skill, starting at 0 and capped at the skill's
        /// MaxCount.
        /// </summary>
        Common.DataTable m_skillSaveNumber = new Common.DataTable();
        /// <summary>
        /// For each charge-timed skill, the cd field holds the game time in milliseconds of its
        /// last recharge rather than a countdown.
        /// </summary>
        SkillCDInfo m_skillSaveTime = new SkillCDInfo();

        /// <summary>
        /// Restamps the recharge clock only for skills that already have one.
        /// </summary>
        private void SetSkillSaveTimeItem(uint skillId)
        {
            if (m_skillSaveTime != null && m_skillSaveTime.Contains(skillId))
            {
                m_skillSaveTime.Set(skillId, GameTime.GetNowTimeMillisecond());
            }
        }


        /// <summary>
        /// Only count-limited skills get a counter. It starts at 0 and is never duplicated.
        /// </summary>
        private void AddSkillSaveNumberItem(uint skillId)
        {
            if (SkillManager.Instance.IsSkillNumberLimit(skillId) && m_skillSaveNumber != null && !m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int))
            {
                m_skillSaveNumber.Add<int>((int)skillId, 0);
            }
        }

        private void ClearSkillSaveNumber(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int))
            {
                m_skillSaveNumber.Set<int>((int)skillId, 0);
            }
        }

        private void ReomveSkillSaveNumberItem(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int))
            {
                m_skillSaveNumber.Remove((int)skillId);
            }
        }

        /// <summary>
        /// Uses up one charge when at least one is stored, and raises the change signal.
        /// </summary>
        private void ReduceSkillSaveNumber(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int))
            {
                int number = m_skillSaveNumber.Get<int>((int)skillId);
                if (number > 0)
                {
                    m_skillSaveNumber.Set<int>((int)skillId, number - 1);
                    Game.Sig.skill.emit_SkillSaveNumberChange(skillId, owner);
                }
            }
        }

        public int GetSkillSaveNumber(uint skillId)
        {
            int number = 0;
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int))
            {
                number = m_skillSaveNumber.Get<int>((int)skillId);
            }
            return number;
        }

        /// <summary>
        /// Adds one charge unless the skill is at its maximum or untracked, and raises the change
        /// signal.
        /// </summary>
        private void IncreaseSkillSaveNumber(uint skillId)
        {
            if (m_skillSaveNumber != null
                && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int)
                && !IsSkillSaveNumberMax(skillId)
                )
            {
                m_skillSaveNumber.Set<int>((int)skillId, m_skillSaveNumber.Get<int>((int)skillId) + 1);
                Game.Sig.skill.emit_SkillSaveNumberChange(skillId, owner);
            }
        }

        /// <summary>
        /// Starts a recharge clock only for active skills that need time-based recharge and do not
        /// yet have one. The skill must have a proto, because its type is read here.
        /// </summary>
        private void AddSkillSaveTimeItem(uint skillId)
        {
            SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
            if (SkillManager.Instance.IsSkillNeedTimeSave(skillId)
                && SkillManager.Instance.IsActiveSkill(skillProto.m_skillType)
                && m_skillSaveTime != null && !m_skillSaveTime.Contains(skillId))
            {
                m_skillSaveTime.Set(skillId, GameTime.GetNowTimeMillisecond());
            }
        }

        private void ReomveSkillSaveTimeItem(uint skillId)
        {
            if (m_skillSaveTime != null)
            {
                m_skillSaveTime.Remove((int)skillId);
            }
        }

        //一次只跳一次
        private void TickSkillTimeSave(float elapsedTime)
        {
            List<SkillCDItem> ccdlist = m_skillSaveTime.items;
            for (int i = 0, count = ccdlist.Count; i < count; i++)
            {
                SkillCDItem skillSaveItem = ccdlist[i];
                double nowTime = GameTime.GetNowTimeMillisecond();
                uint skillId = (uint)skillSaveItem.id;

                if (!IsSkillSaveNumberMax(skillId))
                {
                    SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
                    if (skillProto != null && (nowTime - skillSaveItem.cd) > skillProto.m_baseData.CountTime)
                    {
                        IncreaseSkillSaveNumber(skillId);
                        SetSkillSaveTimeItem(skillId);
                    }
                }
                else
                {
                    skillSaveItem.cd = nowTime;
                }
            }
        }

        public void SetSkillSave(uint skillId)
        {
            ReduceSkillSaveNumber(skillId);
        }

        /// <summary>
        /// Skills without a count limit are always usable. Limited skills need at least one stored
        /// charge.
        /// </summary>
        public bool IsSkillHaveUsabelNumber(uint skillId)
        {
            bool isHave = false;
            if (SkillManager.Instance.IsSkillNumberLimit(skillId))
            {
                if (IsSkillHaveSaveNumber(skillId))
                {
                    isHave = true;
                }
                else
                {
                    isHave = false;
                }
            }
            else
            {
                isHave = true;
            }
            return isHave;
        }

        private bool IsSkillHaveSaveNumber(uint skillId)
        {
            bool isHave = false;
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int) && m_skillSaveNumber.Get<int>((int)skillId) > 0)
            {
                isHave = true;
            }
            return isHave;
        }

        /// <summary>
        /// False when the skill is untracked or its proto is missing. Otherwise true once the count
        /// reaches MaxCount.
        /// </summary>
        private bool IsSkillSaveNumberMax(uint skillId)
        {
            bool isMax = false;
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, Common.DataTable.DataType.Int))
            {
                int number = m_skillSaveNumber.Get<int>((int)skillId);
                SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillId);
                if (skillProto != null)
                {
                    if (number < skillProto.m_baseData.MaxCount)
                    {
                        isMax = false;
                    }
                    else
                    {
                        isMax = true;
                    }
                }
            }
            return isMax;
        }

        /// <summary>
        /// One list shared by every instance and cleared on each call. Callers must copy the result
        /// if they need it after the next call.
        /// </summary>
        static List<string> strList = new List<string>();
        /// <summary>
        /// Gathers effect paths for every stage of the career's basic combo and for each skill on
        /// active slots 1 through GetArrayCount, appending them in that order.
        /// </summary>
        public List<string> GetCurrentActiveSkillVFXPath()
        {
            strList.Clear();

            Database.Cfgplayer_desc infoPlayerDesc = Database.Cfgplayer_desc.Get(
            owner.props.GetBaseProp<int>(RolebaseAttribute.Career));
            if (infoPlayerDesc != null)
            {
                Database.CfgcomboSkill infoComboSkill = Database.CfgcomboSkill.Get(infoPlayerDesc.comboSkillID);
                if (infoComboSkill != null)
                {
                    for (int i = 0; i < infoComboSkill.Skills.Length; i++)
                    {
                        SkillManager.Instance.GetSkillVFXPath((uint)infoComboSkill.Skills[i], strList, true);
                    }
                }
            }

            SkillSlotInfo skillSlotInfo = null;
            for (int i = 1; i <= m_initiativeInfo.GetArrayCount(); i++)
            {
                if (m_initiativeInfo.TryGet<SkillSlotInfo>(i, ref skillSlotInfo))
                {
                    SkillManager.Instance.GetSkillVFXPath((uint)skillSlotInfo.m_skillID, strList, true);
                }
            }

            return strList;
        }
    }
}
