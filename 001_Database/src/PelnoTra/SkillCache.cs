/*
 * Keeps the client-side record of the skills an owner character is casting, keyed by instance
 * serial, and matches incoming server messages to them. EnCache adds a skill. The CacheNetMessage
 * overloads send target, attack-result, offset-effect and break messages to the matching cached
 * Skill. When no skill with that serial is cached, attack results and some offset effects go
 * instead into a second dictionary of pending results keyed by the same serial. Tick advances
 * every cached skill from a snapshot array, then removes expired skills together with their
 * pending results. Clear destroys all skills and replays pending damage that was never played.
 */
using Common;
namespace PelnoTra
{
    using System;
    using System.Collections.Generic;

    public class SkillCache
    {
        private Character m_owner;
        public Character owner
        {
            get
            {
                return this.m_owner;
            }
        }
        /// <summary>
        /// Changing the owner marks every skill already in the cache for immediate deletion. The
        /// dictionary entries and the pending results are not removed here.
        /// </summary>
        public void SetOwner(Character owner)
        {
            this.m_owner = owner;
            if (this.m_useSkillResultCache != null && this.m_useSkillResultCache.Count > 0)
            {
                this.m_useSkillResultCache.ForEach(_MarkToDeleteImmediately_It);
            }
        }

        /// <summary>
        /// Counts only live entries: a null value or a skill flagged isDeleted is skipped. For
        /// example, three cached skills with one marked deleted gives 2, while the dictionary still
        /// holds 3.
        /// </summary>
        public int Count
        {
            get
            {
                int ret = 0;
                if (this.m_useSkillResultCache.Count > 0)
                {
                    Common.Collections.Generic.Dictionary<uint, Skill>.Iterator iter = this.m_useSkillResultCache.Begin();
                    while ((bool)iter)
                    {
                        if (iter.Value != null && !iter.Value.isDeleted)
                        {
                            ret++;
                        }
                        iter.Next();
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Number of serials that hold pending attack-result data, including serials whose skill is
        /// not cached.
        /// </summary>
        public int SkillResultCacheCount
        {
            get
            {
                return this.m_msgSkillResultCache.Count;
            }
        }

        /// <summary>
        /// Returns null when no skill with that serial is cached. A skill already marked deleted
        /// but not yet removed by Tick is still returned.
        /// </summary>
        public Skill FindSkillBySerial(uint serial)
        {
            Skill skill = null;
            this.m_useSkillResultCache.TryGetValue(serial, out skill);
            return skill;
        }

        /// <summary>
        /// Live-frame limit past which Tick drops a skill that is not linked to an action.
        /// </summary>
        private const int MaxOverdueFrame = 1800;
        /// <summary>
        /// Incremented once at the end of every Tick call.
        /// </summary>
        private int m_currentFrame;
        /// <summary>
        /// Reused snapshot of the cache values that Tick iterates. Its length is a power of two and
        /// can exceed the number of cached skills.
        /// </summary>
        private Skill[] m_iterationSkills;
        /// <summary>
        /// How many slots of m_iterationSkills the previous Tick filled, so stale references above
        /// the current count can be nulled.
        /// </summary>
        private int m_lastSkillsCount;
        /// <summary>
        /// Cached skills keyed by instId, which is matched against the m_serial field of server
        /// messages.
        /// </summary>
        private Common.Collections.Generic.Dictionary<uint, Skill> m_useSkillResultCache = new Common.Collections.Generic.Dictionary<uint, Skill>();
        /// <summary>
        /// Instance ids collected during the Tick loop and removed after it, so neither dictionary
        /// changes while the snapshot is walked.
        /// </summary>
        private List<uint> m_deleteList = new List<uint>();



        public bool Contains(uint instId)
        {
            return this.m_useSkillResultCache.ContainsKey(instId);
        }

        /// <summary>
        /// Returns 0 when the skill is null or its instId is already cached; otherwise it returns
        /// the instId. Ids generated by SkillFactory start at 1.
        /// </summary>
        public uint EnCache(Skill skill, List<ulong> targetList = null, uint spelltime = 0)
        {
            if (skill == null || this.m_useSkillResultCache.ContainsKey(skill.instId))
            {
                return 0;
            }
            // When the caller supplies targets and the skill has none yet, a GS2U_UseSkillToObject
            // is built locally and applied through the same SetTargets call a server message uses.
            // Targets the skill already has are left untouched.
            if (targetList != null && targetList.Count > 0 && skill.targetResult.targetCodeList == null)
            {
                Network.Messages.GS2U_UseSkillToObject msg = new Network.Messages.GS2U_UseSkillToObject();
                msg.m_skillId = skill.skillId;
                msg.m_serial = skill.instId;
                msg.m_targetCodeList = targetList;
                msg.m_time = spelltime;
                skill.SetTargets(msg, true);
            }
            this.m_useSkillResultCache.Add(skill.instId, skill);
            return skill.instId;
        }

        /// <summary>
        /// Marks each cached skill for deletion and destroys its state and effects. Unlike Clear,
        /// it keeps the dictionary entries and the pending results.
        /// </summary>
        public void MarkToClear()
        {
            if (this.m_useSkillResultCache.Count > 0)
            {
                this.m_useSkillResultCache.ForEach(_MarkToClearIt);
            }
        }


        /// <summary>
        /// 清除所有缓存
        /// </summary>
        public void Clear()
        {
            if (this.m_useSkillResultCache.Count > 0)
            {
                // Skills are copied out and the dictionary is emptied before any Destroy call, so
                // the destroy loop walks a private list instead of the dictionary.
                List<Skill> delSkillList = new List<Skill>(m_useSkillResultCache.Count);
                this.m_useSkillResultCache.ForEach(delSkillList, _CopySkillResultCacheToList);

                this.m_useSkillResultCache.Clear();

                for (int i = 0; i < delSkillList.Count; ++i)
                {
                    Skill skill = delSkillList[i];
                    skill.DestroySkillStateAndVfx();
                    skill.Destroy();
                }
            }
            
            // Runs even when no skill was cached, because pending results can exist for serials
            // with no cached skill.
            ClearResult();
        }

        /// <summary>
        /// Empties the pending-result dictionary and hands every received but not yet played damage
        /// entry to the owner. The list is copied out first, so the dictionary is already empty
        /// when owner callbacks run.
        /// </summary>
        private void ClearResult()
        {
            if (this.m_msgSkillResultCache.Count == 0)
            {
                return;
            }

            List<SkillCacheData> list = new List<SkillCacheData>(m_msgSkillResultCache.Count);
            this.m_msgSkillResultCache.ForEach(list, _CopySkillResultMsgCacheToList);
            this.m_msgSkillResultCache.Clear();
            for (int i = 0; i < list.Count; ++i)
            {
                SkillCacheData cacheData = list[i];
                List<GS2U_AttackResultEx> data = cacheData.m_atkResultCache;
                if (data != null)
                {
                    for (int j = 0; j < data.Count; j++)
                    {
                        GS2U_AttackResultEx attackResultEx = data[j];
                        if (attackResultEx != null &&  attackResultEx.result != null && attackResultEx.result.m_damageHp != null)
                        {

                            // For each damage index k, the result is passed on only when
                            // m_resultPlay has an entry at k and that entry is false. Example:
                            // three damage values with m_resultPlay [true, false] replay index 1
                            // only; index 2 is skipped because it has no flag.
                            for (int k = 0; k < attackResultEx.result.m_damageHp.Count; ++k)
                            {
                                if (attackResultEx.result.m_resultPlay.Count > k && !attackResultEx.result.m_resultPlay[k])
                                {
                                    owner.OnHandleAttackResult(attackResultEx, k);
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns true only when the skill is cached and not yet deleted, so a second call for the
        /// same id returns false. The entry stays in the dictionary until Tick removes it.
        /// </summary>
        public bool FinishSkill(uint instId)
        {
            Skill skill = null;
            if (this.m_useSkillResultCache.TryGetValue(instId, out skill))
            {
                if (!skill.isDeleted)
                {
                    skill.MarkToDeleteImmediately();
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns null when the serial is not cached.
        /// </summary>
        public Skill.TargetResult FetchTResult(uint instId)
        {
            Skill skill = null;
            if (this.m_useSkillResultCache.TryGetValue(instId, out skill))
            {
                return skill.targetResult;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the serial is not cached; otherwise the index is passed straight to
        /// the skill.
        /// </summary>
        public GS2U_AttackResultEx FetchNResult(uint instId, int index = 0)
        {
            Skill skill = null;
            if (this.m_useSkillResultCache.TryGetValue(instId, out skill))
            {
                return skill.GetNResult(index);
            }
            return null;
        }


        /// <summary>
        /// Applies the server's target list to the cached skill with the same serial. If that
        /// serial is cached under a different skill id, the local skill is marked for immediate
        /// deletion and false is returned. An unknown serial also returns false and stores nothing.
        /// </summary>
        public bool CacheNetMessage(Network.Messages.GS2U_UseSkillToObject msg)
        {
            Skill skill = null;
            if (this.m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    skill.SetTargets(msg, true);
                    return true;
                }
                else
                {
                    skill.MarkToDeleteImmediately();
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the same way as the object overload, for position-targeted casts. SetTargets is
        /// called without the extra true argument.
        /// </summary>
        public bool CacheNetMessage(Network.Messages.GS2U_UseSkillToPos msg)
        {
            Skill skill = null;
            if (this.m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    skill.SetTargets(msg);
                    return true;
                }
                else
                {
                    skill.MarkToDeleteImmediately();
                }
            }
            return false;
        }

        /// <summary>
        /// Splits the target's max-HP loss percentage evenly across the damage entries and puts the
        /// remainder in the last one, so the parts always add up to m_bhp_disPer. Example: 100 over
        /// 3 hits gives 33, 33 and 34. A missing skill proto or an empty damage list stores one
        /// entry with the whole value. When the target is not in the scene, hp_percent is left as
        /// it was. The attacker percentage is set whenever m_damageHp is non-null.
        /// </summary>
        private void SetHpPercent(GS2U_AttackResultHandled msg, GS2U_AttackResultEx attackResultEx,Skill si)
        {
            if (msg.m_damageHp != null)
            {
                int count = msg.m_damageHp.Count;
                SkillProtoClient proto = Singleton<SkillManager>.Instance.GetSkillProto(msg.m_skillId);

                if (owner.scene.Find<Character>(msg.m_targetCode) != null)
                {
                    int sumPercent = 0;
                    int maxhp_disPercent = msg.m_bhp_disPer;
                    attackResultEx.hp_percent.Clear();
                    if (proto != null && count > 0)
                    {
                        int percent = maxhp_disPercent / count;
                        for (int i = 0; i < count - 1; i++)
                        {
                            attackResultEx.hp_percent.Add(percent);
                            sumPercent += percent;
                        }
                    }
                    attackResultEx.hp_percent.Add(maxhp_disPercent - sumPercent);
                }

                attackResultEx.attack_hpPercent = msg.m_ahp_disPer;
            }
        }

        /// <summary>
        /// Drops messages for another life of the owner, or for a target whose current life index
        /// differs; a target missing from the scene does not cause a drop. If the serial is cached
        /// with a matching skill id, the result is stored and pushed to the skill, and true is
        /// returned. If it is cached under another skill id, that skill is marked for deletion and
        /// nothing is stored. An uncached non-zero serial is stored only as a pending result. An
        /// uncached serial of 0 is ignored.
        /// </summary>
        public bool CacheNetMessage(GS2U_AttackResultHandled msg)
        {
            if (msg == null || owner == null)
            {
                return false;
            }

            bool canCheck = true;
            bool canPushResult = false;
            Skill skill = null;
            if (msg.m_userLifeIndex != owner.lifeIndex)
            {
                return false;
            }
            Character target = owner.scene.Find<Character>(msg.m_targetCode);
            if (target != null && target.lifeIndex != msg.m_targetLifeIndex)
            {
                return false;
            }
            if (this.m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    canPushResult = true;
                }
                else
                {
                    skill.MarkToDeleteImmediately();
                }
            }
            else if (msg.m_serial != 0)
            {
                // canCheck set to false selects the branch below, which stores the result without
                // a skill.
                canCheck = false;
            }
            if (null != skill && canPushResult)
            {
                var cacheEx = GetAttackResultExCache(msg.m_serial, msg.m_targetCode);
                if (cacheEx != null)
                {
                    cacheEx.result = msg;
                    SetHpPercent(msg, cacheEx, skill);
                    skill.PushReceivedResult(cacheEx);
                }
            }
            else if(!canCheck)
            {
                var cacheEx = GetAttackResultExCache(msg.m_serial, msg.m_targetCode);
                if (cacheEx != null)
                {
                    cacheEx.result = msg;
                    SetHpPercent(msg, cacheEx, skill);
                }
            }

            return canPushResult;
        }

        /// <summary>
        /// Scans the skill's configured effects: type 5 sets isSprint, 7 sets isCatch and 15 sets
        /// isRepel. Precedence is repel, then catch, then sprint, so at most one handler runs. For
        /// repel or catch, a skill with no SkillAction drives the owner's state machines directly.
        /// A skill with an action passes the effect through ExcuteOffset instead. Any non-null
        /// message returns true, even when no effect applies.
        /// </summary>
        public bool CacheNetMessage(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            if (msg == null)
            {
                return false;
            }
            bool isRepel = false;
            bool isCatch = false;
            bool isSprint = false;
            Database.Cfgskill skillProto = Database.Cfgskill.Get((int)msg.m_skillId);
            if (skillProto != null && skillProto.Effects != null)
            {
                for (int i = 0; i < skillProto.Effects.Length; i++)
                {
                    Database.Cfgskill_effect effectProto = Database.Cfgskill_effect.Get(skillProto.Effects[i]);
                    if (effectProto != null)
                    {
                        switch (effectProto.EffectType)
                        {
                            case 5:
                                isSprint = true;
                                continue;
                            case 7:
                                isCatch = true;
                                continue;
                            case 15:
                                isRepel = true;
                                continue;
                            default:
                                continue; 
                        }
                    }
                }
            }
            // skillProto is non-null here, because the flags are only set inside the null check
            // above.
            if (isRepel)
            {
                if (string.IsNullOrEmpty(skillProto.SkillAction))
                {
                    YieldExcuteRepel(msg);
                }
                else
                {
                    ExcuteOffset(msg);
                }
            }
            else if (isCatch)
            {
                if (string.IsNullOrEmpty(skillProto.SkillAction))
                {
                    YieldExcuteCatch(msg);
                }
                else
                {
                    ExcuteOffset(msg);
                }
            }
            else if (isSprint)
            {
                ExcuteSprint(msg);
            }
            return true;
        }

        /// <summary>
        /// Interrupts the cached skill only when it has a current state. An unknown serial still
        /// returns true.
        /// </summary>
        public bool CacheNetMessage(Network.Messages.GS2U_BreakSkill msg)
        {
            if (msg == null)
            {
                return false;
            }
            Skill skillData = null;
            if (this.m_useSkillResultCache.TryGetValue(msg.m_serial, out skillData) && skillData.currState != null)
            {
                skillData.BreakSkill();
            }
            return true;
        }

        /// <summary>
        /// Walks the cache and stops with true at the first skill that is linked to an action and
        /// has this skill id (a skill id, not an instance id).
        /// </summary>
        public bool IsSkillPlay(uint skillId)
        {
            return this.m_useSkillResultCache.DoIteration(skillId, _CheckIsSkillPlay, false);
        }

        /// <summary>
        /// Per-frame update: trims the pending results, ticks each cached skill from a snapshot,
        /// then removes expired skills and their pending results.
        /// </summary>
        public void Tick(float deltaTime)
        {
            //清理过多缓存
            if (this.m_msgSkillResultCache.Count > 100)
            {
                // Drops every pending result once more than 100 serials are held, whatever their
                // age.
                this.m_msgSkillResultCache.Clear();
            }
            if (this.m_useSkillResultCache.Count > 0 && owner != null && owner.transform != null)
            {
                int count = m_useSkillResultCache.Count;
                try
                {
                    bool needNewSkillTik = true;
                    int iterationSkillLength = m_iterationSkills != null ? m_iterationSkills.Length : 0;
                    // Reallocates when the snapshot is too small, or when it has over 32 slots and
                    // more than twice the count; the new size is the next power of two. Example: 5
                    // skills and no array gives 8 slots. 20 skills with 64 slots shrinks to 32. 20
                    // skills with 32 slots keeps the array.
                    if (iterationSkillLength < count || iterationSkillLength > 32 && iterationSkillLength > count*2)
                    {
                        //计算最合适容量
                        int length = UnityEngine.Mathf.NextPowerOfTwo(count);
                        iterationSkillLength = length;
                        m_iterationSkills = new Skill[length];
                        m_lastSkillsCount = 0;
                        needNewSkillTik = false;
                    }

                    // When the array is kept but fewer skills are cached than last time, slots
                    // from count up to the previous count are nulled so no stale references
                    // remain. With 5 last time and 3 now, slots 3 and 4 are cleared.
                    if(needNewSkillTik && m_lastSkillsCount > count)
                    {
                        for (int i = count; i < m_lastSkillsCount && i < m_iterationSkills.Length; ++i)
                        {
                            m_iterationSkills[i] = null;
                        }
                    }

                    m_useSkillResultCache.CopyValuesTo(m_iterationSkills, 0);
                    m_lastSkillsCount = count;
                }
                catch (Exception)
                {
                    // A failure while building the snapshot skips this frame's skill loop
                    // entirely.
                    count = 0;
                    m_lastSkillsCount = 0;
                }

                for (int i = 0; i < count; ++i)
                {
                    var cacheSkill = m_iterationSkills[i];
                    // Deleted skills are not ticked but still go through the expiry check below.
                    if (cacheSkill.isDeleted == false)
                    {
                        cacheSkill.Tick(deltaTime);
                    }
                    
                    // Skills linked to an action are never expired here. Otherwise a negative
                    // liveFrame, or one above 1800, schedules removal. The use-skill state is
                    // stopped first when liveFrame is negative, or when it is overdue and the FSM
                    // time has not ended.
                    if (cacheSkill.linkToAction == false)
                    {
                        if (cacheSkill.liveFrame < 0 || cacheSkill.liveFrame > MaxOverdueFrame)
                        {
                            if (cacheSkill.liveFrame < 0 ||
                                (cacheSkill.liveFrame > MaxOverdueFrame && !cacheSkill.FsmTimeEnd()))
                            {
                                cacheSkill.StopUseSkillState();
                            }
                            this.m_deleteList.Add(cacheSkill.instId);
                        }
                    }
                }

                // Pending results stored under the same id are dropped too, since cached instIds
                // and message serials share one key space.
                if (this.m_deleteList.Count > 0)
                {
                    for (int i = 0; i < this.m_deleteList.Count; ++i)
                    {
                        uint instId = this.m_deleteList[i];
                        Skill skill = null;
                        if (this.m_useSkillResultCache.TryGetValue(instId, out skill))
                        {
                            skill.Destroy();
                            this.m_useSkillResultCache.Remove(instId);
                        }
                        SkillCacheData skillCacheData = null;
                        if (this.m_msgSkillResultCache.TryGetValue(instId, out skillCacheData))
                        {
                            this.m_msgSkillResultCache.Remove(instId);
                            skillCacheData.m_atkResultCache = null;
                            skillCacheData = null;
                        }
                    }
                    this.m_deleteList.Clear();
                }
            }

            ++m_currentFrame;
        }
        /// <summary>
        /// Gets or creates the pending entry for a serial, stamping its start with Time.time on
        /// creation. Each call appends a fresh empty result for the caller to fill, so two calls
        /// with one serial give two list entries. It never returns null.
        /// </summary>
        public GS2U_AttackResultEx GetAttackResultExCache(uint serial, ulong target)
        {
            SkillCacheData skillCacheData = null;
            if (!this.m_msgSkillResultCache.TryGetValue(serial, out skillCacheData))
            {
                skillCacheData = new SkillCacheData();
                skillCacheData.m_start = UnityEngine.Time.time;
                this.m_msgSkillResultCache.Add(serial, skillCacheData);
            }
            if (skillCacheData.m_atkResultCache == null)
            {
                skillCacheData.m_atkResultCache = new List<GS2U_AttackResultEx>();
            }
            GS2U_AttackResultEx atkResult = new GS2U_AttackResultEx();
            skillCacheData.m_atkResultCache.Add(atkResult);
            return atkResult;
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift items still to be visited. It removes results
        /// for the given target and any entry whose result is still null.
        /// </summary>
        public void RemoveGuidSkillResult(uint serial, ulong targetCode)
        {
            SkillCacheData skillCacheData = null;
            this.m_msgSkillResultCache.TryGetValue(serial, out skillCacheData);
            if (skillCacheData != null && skillCacheData.m_atkResultCache != null && skillCacheData.m_atkResultCache.Count > 0)
            {
                for (int i = skillCacheData.m_atkResultCache.Count - 1; i >= 0; i--)
                {
                    var result = skillCacheData.m_atkResultCache[i].result;
                    if (result == null || result.m_targetCode == targetCode)
                    {
                        skillCacheData.m_atkResultCache.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the serial has no pending data, the index is past the end, or that entry
        /// has no result yet.
        /// </summary>
        public int GetAttackResultTargetLifeIndex(uint serial, int index)
        {
            SkillCacheData skillCacheData = null;
            this.m_msgSkillResultCache.TryGetValue(serial, out skillCacheData);
            if (skillCacheData != null && skillCacheData.m_atkResultCache != null && index < skillCacheData.m_atkResultCache.Count)
            {
                var result = skillCacheData.m_atkResultCache[index].result;
                if (result != null)
                {
                    return result.m_targetLifeIndex;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a new list, empty when nothing is pending. The result objects are shared with
        /// the cache, so changes to them show up in both.
        /// </summary>
        public List<GS2U_AttackResultEx> GetAttackResultExCache(uint serial)
        {
            SkillCacheData skillCacheData = null;
            this.m_msgSkillResultCache.TryGetValue(serial, out skillCacheData);
            List<GS2U_AttackResultEx> ret = new List<GS2U_AttackResultEx>();
            if (skillCacheData != null && skillCacheData.m_atkResultCache != null && skillCacheData.m_atkResultCache.Count > 0)
            {
                for (int i = 0; i < skillCacheData.m_atkResultCache.Count; ++i)
                {
                    GS2U_AttackResultEx result = skillCacheData.m_atkResultCache[i];
                    ret.Add(result);
                }
            }
            return ret;
        }


        /// <summary>
        /// Wraps the effect in a new result and asks pfsm to enter state 14 with it. fsm moves to
        /// state 6 only if that succeeds and the owner is neither Dead nor Sleep. The pfsm
        /// transition is tried before the Dead and Sleep checks.
        /// </summary>
        void YieldExcuteRepel(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx scRet = new GS2U_AttackResultEx();
            scRet.offsetEffect = msg;
            if (this.owner != null && this.owner.pfsm != null && this.owner.fsm != null && this.owner.pfsm.TryTransTo(14, scRet) &&
                !m_owner.IsXState(PelroTo.EntityState.Dead) && !m_owner.IsXState(PelroTo.EntityState.Sleep))
            {
                this.owner.fsm.TransTo(6);
            }
        }

        /// <summary>
        /// Works like the repel path but asks pfsm for state 15.
        /// </summary>
        void YieldExcuteCatch(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx scRet = new GS2U_AttackResultEx();
            scRet.offsetEffect = msg;
            if (this.owner != null && this.owner.pfsm != null && this.owner.fsm != null && this.owner.pfsm.TryTransTo(15, scRet) &&
                !m_owner.IsXState(PelroTo.EntityState.Dead) && !m_owner.IsXState(PelroTo.EntityState.Sleep))
            {
                this.owner.fsm.TransTo(6);
            }
        }
        /// <summary>
        /// A cached skill with a matching skill id receives the effect, and a cached mismatch is
        /// ignored. For an uncached serial, the effect becomes the offsetEffect of a new pending
        /// result.
        /// </summary>
        private void ExcuteOffset(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            Skill skillCached = null;
            if (this.m_useSkillResultCache.TryGetValue(msg.m_serial, out skillCached))
            {
                if (skillCached.skillId == msg.m_skillId && skillCached.instId == msg.m_serial)
                {
                    skillCached.PushReceivedEffect(msg);
                }
            }
            else
            {
                GS2U_AttackResultEx skillResult = this.GetAttackResultExCache(msg.m_serial, msg.m_code);
                if (skillResult != null)
                {
                    skillResult.offsetEffect = msg;
                }
            }
        }

        /// <summary>
        /// Routes the effect the same way as ExcuteOffset and is reached for the type 5 effect.
        /// </summary>
        private void ExcuteSprint(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            Skill skillCached = null;
            if (this.m_useSkillResultCache.TryGetValue(msg.m_serial, out skillCached))
            {
                if (skillCached.skillId == msg.m_skillId && skillCached.instId == msg.m_serial)
                {
                    skillCached.PushReceivedEffect(msg);
                }
            }
            else
            {
                GS2U_AttackResultEx skillResult = this.GetAttackResultExCache(msg.m_serial, msg.m_code);
                if (skillResult != null)
                {
                    skillResult.offsetEffect = msg;
                }
            }
        }

        /// <summary>
        /// Unlike the offset handler, applies every type 7 and type 15 effect the skill lists, in
        /// list order. It ignores SkillAction and type 5, and never consults the cache.
        /// </summary>
        public void DisplayOffsetEffect(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            if (msg != null)
            {
                Database.Cfgskill skillProto = Database.Cfgskill.Get((int)msg.m_skillId);
                if (skillProto != null && skillProto.Effects != null)
                {
                    for (int i = 0; i < skillProto.Effects.Length; i++)
                    {
                        Database.Cfgskill_effect effectProto = Database.Cfgskill_effect.Get(skillProto.Effects[i]);
                        if (effectProto != null)
                        {
                            switch (effectProto.EffectType)
                            {
                                case 7:
                                    ExcuteCatch(msg);
                                    break;
                                case 15:
                                    ExcuteRepel(msg);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        void ExcuteRepel(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx scRet = new GS2U_AttackResultEx();
            scRet.offsetEffect = msg;
            if (this.owner != null && this.owner.pfsm != null && this.owner.fsm != null && this.owner.pfsm.TryTransTo(14, scRet) &&
                !m_owner.IsXState(PelroTo.EntityState.Dead) && !m_owner.IsXState(PelroTo.EntityState.Sleep))
            {
                this.owner.fsm.TransTo(6);
            }
        }

        void ExcuteCatch(Network.Messages.GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx scRet = new GS2U_AttackResultEx();
            scRet.offsetEffect = msg;
            if (this.owner != null && this.owner.pfsm != null && this.owner.fsm != null && this.owner.pfsm.TryTransTo(15, scRet) &&
                !m_owner.IsXState(PelroTo.EntityState.Dead) && !m_owner.IsXState(PelroTo.EntityState.Sleep))
            {
                this.owner.fsm.TransTo(6);
            }
        }


        /// <summary>
        /// Used by MarkToClear. Unlike the static delegates below, this one is created for each
        /// SkillCache.
        /// </summary>
        private Action<uint, Skill> _MarkToClearIt = delegate(uint instId, Skill skill)
            {
                skill.MarkToDelete();
                skill.DestroySkillStateAndVfx();
            };

        /// <summary>
        /// Kept in a field so ForEach receives a stored delegate instead of a new lambda on each
        /// call.
        /// </summary>
        static private Action<uint, Skill> _MarkToDeleteImmediately_It = delegate(uint instId, Skill skill)
            {
                skill.MarkToDeleteImmediately();
            };
        static private Action<List<Skill>, uint, Skill> _CopySkillResultCacheToList = delegate(List<Skill> list, uint instId, Skill skill)
        {
            list.Add(skill);
        };
        static private Action<List<SkillCacheData>, uint, SkillCacheData> _CopySkillResultMsgCacheToList = delegate(List<SkillCacheData> list, uint instId, SkillCacheData skill)
        {
            list.Add(skill);
        };
        /// <summary>
        /// Returns a Break op with true on a match; otherwise it returns the default pair, whose
        /// bool is false.
        /// </summary>
        static private Func<uint, uint, Skill, KeyValuePair<Common.Collections.Generic.CollectionsIterationOp, bool>> _CheckIsSkillPlay = delegate(uint _skillId, uint instId, Skill skill)
        {
            if (skill.linkToAction && skill.skillId == _skillId)
            {
                return new KeyValuePair<Common.Collections.Generic.CollectionsIterationOp, bool>(Common.Collections.Generic.CollectionsIterationOp.Break, true);
            }
            return new KeyValuePair<Common.Collections.Generic.CollectionsIterationOp, bool>();
        };

        /// <summary>
        /// Pending attack results keyed by serial, filled by GetAttackResultExCache; they can exist
        /// for serials with no cached skill.
        /// </summary>
        private Common.Collections.Generic.Dictionary<uint, SkillCacheData> m_msgSkillResultCache = new Common.Collections.Generic.Dictionary<uint, SkillCacheData>();
    }
}
