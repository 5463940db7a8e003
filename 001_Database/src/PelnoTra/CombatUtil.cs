/*
 * Picks combat targets and decides whether a character may use a skill on them, then builds and
 * sends skill requests and duel or mount-invite answers. Target search runs from the public entry
 * points (GetNearestAttackTarget, GetAttackableTarget, MatchSkillTarget) down through shape tests
 * and a layered chain of validity checks: skill type, camp, PK mode, guild, team and FSM state.
 * Almost every check writes the reason it failed into the shared static m_sysCheckMsg, and the
 * last writer wins. Callers therefore clear it first (CanUserUseSkill, GetNearestAttackTarget) and
 * read it through sysCheckMsg or show it with SendCombatMsg. Search radii come from global config
 * in the static constructor, which falls back to fixed defaults when a value reads as zero.
 */
using System;
using System.Collections.Generic;
using PelnoTra;
using UnityEngine;
using Database;
using Locale;
using Guild;
using Network;
using Network.Messages;
using Common;

namespace PelnoTra
{
    /// <summary>
    /// Stateless apart from the config-derived radii and the shared failure message, so all callers
    /// on the client see and overwrite the same m_sysCheckMsg.
    /// </summary>
    public static class CombatUtil
    {
        /// <summary>
        /// Default radius for the automatic monster search, used when a caller passes no explicit
        /// radius; it is replaced from config in the static constructor.
        /// </summary>
        private static float m_searchRadiusOfMonster = 10.0f;
        /// <summary>
        /// Distance exposed through atuoFightOverRadius; the static constructor reads it from the
        /// "playertof" config key and falls back to 40 when that reads as zero.
        /// </summary>
        private static float m_atuoFightOverRadius = 40.0f;
        /// <summary>
        /// Divisor weight for the EnergySave battle property in CostActualEnergy; it has no
        /// fallback, so a zero config value makes EnergySave have no effect (the divisor becomes
        /// 1).
        /// </summary>
        private static float engsavefactor;
        /// <summary>
        /// A top-hatred target farther than this from the user is dropped in GetAttackableTarget in
        /// favour of a fresh nearest search.
        /// </summary>
        private static float m_searchRadiusOfHatred = 4.0f;
        /// <summary>
        /// Squared once here so GetAttackableTarget can compare against sqrMagnitude without a
        /// square root: with the 4.0 radius this holds 16.
        /// </summary>
        private static float m_searchRadiusSqOfHatred = m_searchRadiusOfHatred * m_searchRadiusOfHatred;
        public static float searchRadiusOfMonster { get { return m_searchRadiusOfMonster; } }
        public static float atuoFightOverRadius { get { return m_atuoFightOverRadius; } }

        /// <summary>
        /// Runs before any static member is used; a config value of exactly 0 is taken as unset for
        /// the two radii and the defaults are put back.
        /// </summary>
        static CombatUtil()
        {
            m_searchRadiusOfMonster = Cfgglobalsetup.GetFloat("search_radius");
            if (m_searchRadiusOfMonster == 0) m_searchRadiusOfMonster = 10.0f;

            m_atuoFightOverRadius = Cfgglobalsetup.GetFloat("playertof");
            if (m_atuoFightOverRadius == 0) m_atuoFightOverRadius = 40.0f;

            engsavefactor = Cfgglobalsetup.GetFloat("engsavefactor");
        }

        // 获得附近需要攻击的对象
        // monstertype 默认不过滤怪的类型
        public static Character GetNearestAttackTarget(Character center, uint skillID = 0, int monstertype = 0, bool targetForMission = false, float radius = float.MaxValue)
        {
            Character ret = null;
            m_sysCheckMsg = string.Empty;
            if (center != null)
            {
                // Assist skills bypass the enemy search entirely and target the user, its skill
                // pet or its host, as MatchAssistantSkillTarget decides.
                if (SkillManager.Instance.IsAssistSkill(skillID))
                {
                    ret = MatchAssistantSkillTarget(skillID, center);
                    return ret;
                }

                // float.MaxValue is the "no radius given" marker; it is swapped for the configured
                // monster search radius, so public searches are always capped.
                if (radius == float.MaxValue) radius = searchRadiusOfMonster;
                bool playerpriorit = LPersistentData.backboard.attackPlayerPriority;
                SkillProtoClient skillinfo = SkillManager.Instance.GetSkillProto(skillID);
                // Skills whose type is not the aimed active type (or that have no proto) get the
                // facing-then-distance nearest search; aimed skills take the first qualifying
                // entity in list order instead.
                bool needSortByDirction = skillinfo == null || skillinfo.m_skillType != SkillType.SkillType_Active_Aimed;

                PelroTo.EntityContainer entities = center.scene.entities;

                // With the player-priority setting on, players are searched before monsters,
                // except for mission targeting, which never selects players.
                if (playerpriorit && !targetForMission)
                {
                    if (needSortByDirction)
                    {
                        ret = GetNearestAttackTarget<Player>(center.scene.entities.listPlayer, center, skillID, 0, radius);
                    }
                    else
                    {
                        ret = GetRandomAttackTarget<Player>(entities.listPlayer, center, skillID, 0, radius);
                    }
                }

                // Runs only when no player was chosen above and the center has props; monsters are
                // tried first, then players as a fallback unless the search is for a mission.
                if (ret == null && center.props != null)
                {
                    if (needSortByDirction)
                    {
                        ret = GetNearestAttackTarget<Monster>(entities.listMonster, center, skillID, monstertype, radius);
                        if (ret == null && !targetForMission)
                        {
                            ret = GetNearestAttackTarget<Player>(entities.listPlayer, center, skillID, 0, radius);
                        }
                    }
                    else
                    {
                        ret = GetRandomAttackTarget<Monster>(entities.listMonster, center, skillID, monstertype, radius);
                        if (ret == null && !targetForMission)
                        {
                            ret = GetRandomAttackTarget<Player>(entities.listPlayer, center, skillID, 0, radius);
                        }
                    }
                }
            }

            // Whatever path produced no target, the caller gets the "no monster" text as the
            // reason, replacing any more specific message set by the checks.
            if (ret == null)
            {
                m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_noMonster);
            }

            return ret;
        }



        /// <summary>
        /// Runs the same two-stage search as GetNearestAttackTarget&lt;T&gt;: the facing sector
        /// first, then plain distance.
        /// </summary>
        private static Character GetHpLowestAttackTarget<T>(List<T> entities, Character center, uint skillID, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            Character ret = GetNearstAttackTargetFromDirction(entities, center, skillID, monstertype, radius);
            if (ret == null)
            {
                ret = GetNearestAttackTargetFromDistance(entities, center, skillID, monstertype, radius);
            }
            return ret;
        }

        //获得一个最近的目标
        private static Character GetNearestAttackTarget<T>(List<T> entities, Character center, uint skillID, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            Character ret = GetNearstAttackTargetFromDirction(entities, center, skillID, monstertype, radius);
            if (ret == null)
            {
                ret = GetNearestAttackTargetFromDistance(entities, center, skillID, monstertype, radius);
            }
            return ret;
        }

        /// <summary>
        /// Linear scan keeping the entity with the smallest squared 2D distance that is also under
        /// radius squared. If radius is float.MaxValue its square overflows to positive infinity,
        /// so no cap applies. Returns null on an empty list or when nothing qualifies.
        /// </summary>
        private static Character GetNearestAttackTargetFromDistance<T>(List<T> entities, Character center, uint skillID, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            if (center == null || center.scene == null || center.transform == null)
                return null;
            Character target = null;
            float minDist = float.MaxValue;
            float minDistReslut = radius * radius;
            for (int i = 0; i < entities.Count; ++i)
            {
                T e = entities[i];
                // Local entities (the local player and its own objects) are never candidates.
                if (e.IsLocal()) continue;

                if (IsHangUpMainTarget(center, e, skillID))
                {
                    float d = e.GetSqrDistance2d(center.position2d);
                    // Squared distances are compared throughout; e.g. radius 10 gives a cap of
                    // 100, so an entity 9 units away (81) passes and one 11 away (121) does not.
                    if (d < minDist && d < minDistReslut)
                    {
                        Monster monster = e as Monster;
                        // monstertype 0 means any monster; non-monster entities (players) always
                        // pass this filter because the cast yields null.
                        if (monster == null || monstertype == 0 || monster.id == monstertype)
                        {
                            minDist = d;
                            target = e;
                        }
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Returns the first entity in list order that passes the validity, radius and monster-type
        /// checks; it stops at that entity and does no distance ranking.
        /// </summary>
        private static Character GetRandomAttackTarget<T>(List<T> entities, Character center, uint skillID, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            if (center == null || center.scene == null || center.transform == null)
                return null;

            Character target = null;
            float minDistReslut = radius * radius;
            for (int i = 0; i < entities.Count; ++i)
            {
                T e = entities[i];
                if (e.IsLocal()) continue;

                if (IsHangUpMainTarget(center, e, skillID) && e.GetSqrDistance2d(center.position2d) < minDistReslut)
                {
                    Monster monster = e as Monster;
                    if (monster == null || monstertype == 0 || monster.id == monstertype)
                    {
                        target = e;
                        break;
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Same ranking as the distance search, but a candidate counts only when its body circle
        /// touches a sector in front of the center. The sector has radius m_searchDirRadius, and
        /// its half angle is m_searchDirHalfAngleRad converted with Deg2Rad, i.e. 30 degrees.
        /// </summary>
        private static Character GetNearstAttackTargetFromDirction<T>(List<T> entities, Character center, uint skillID, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            if (center == null || center.scene == null || center.transform == null)
                return null;
            Character target = null;
            float minDist = float.MaxValue;
            float minDistReslut = radius * radius;

            Common.Math2d.Sector sectorData = new Common.Math2d.Sector(center.position2d, m_searchDirRadius, center.GetFacingDirection2d(), m_searchDirHalfAngleRad * Mathf.Deg2Rad);

            for (int i = 0; i < entities.Count; ++i)
            {
                T e = entities[i];
                if (e.IsLocal()) continue;

                if (IsHangUpMainTarget(center, e, skillID))
                {

                    float distFromSqr = e.GetSqrDistance2d(center.position2d);
                    if (distFromSqr < minDist && distFromSqr < minDistReslut)
                    {
                        // Entities without a positive logic body radius are treated as circles of
                        // radius 1 for the overlap test, so a point-sized entity at the sector
                        // edge can still be hit.
                        Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(e.position2d, e.logicBodyRadius > 0 ? e.logicBodyRadius : (1));
                        if (Common.Math2d.CollisionTest(ref sectorData, ref tgWheel))
                        {
                            Monster monster = e as Monster;
                            if (monster == null || monstertype == 0 || monster.id == monstertype)
                            {
                                minDist = distFromSqr;
                                target = e;
                            }
                        }
                    }
                }
            }
            return target;
        }

        /*
         * 获得可以进行攻击的目标
         * 1.获得仇恨最大的归属确定的目标角色对象
         * 2.如果超出索敌范围，则却换索敌范围最近的目标角色
         * 3.如果仇恨目标适合，则直接选择为目标对象
         */
       
        public static Character GetAttackableTarget(Character user, uint skillID, float radius = float.MaxValue)
        {
            // Starts from the top-hatred target, which only a local user can have
            // (GetMostHateTarget returns null otherwise).
            Character ret = GetMostHateTarget(user);
            if (ret != null && ret.transform != null && user.transform != null)
            {
                //仇恨目标是否在范围内
                Vector2 tagCenter = ret.position2d;
                // The hate target is discarded when it is 4 or more units away (squared distance
                // of at least 16), fails the skill's main-target rules, or fails the hang-up
                // checks; e.g. a squared distance of 20 drops it even if it is attackable.
                if (m_searchRadiusSqOfHatred <= (tagCenter - user.position2d).sqrMagnitude || /*不是合法的对象*/!IsMainTargetValid(user, skillID, ret)
                    || !IsHangUpMainTarget(user, ret))
                {
                    ret = null;
                }
            }
            if (ret == null)
            {
                // Fallback is the general nearest search with no monster filter and no mission
                // restriction, using the given radius (MaxValue becomes the configured monster
                // radius).
                ret = GetNearestAttackTarget(user, skillID, 0, false, radius);
            }
            return ret;
        }

        /// <summary>
        /// 处理非本机发起的技能
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="user"></param>
        public static void HandleTriggerAndCallSkillNotLocal(GS2U_UseSkillToObject msg, Character user)
        {
            // Handles a skill another entity cast: the skill is rebuilt from its id and the
            // server's serial, and the server time is kept in the cache entry.
            if (msg == null || user == null || user.scene == null) return;

            Skill skill = SkillFactory.Create(msg.m_skillId, msg.m_serial);
            // A zero return from EnCache means the skill was not cached; it is then neither bound
            // nor started.
            if (skill != null && user.skillCache.EnCache(skill, msg.m_targetCodeList, msg.m_time) != 0)
            {
                Character skillTarget = null;
                if (msg.m_targetCodeList != null && msg.m_targetCodeList.Count != 0)
                {
                    // Only the first target code becomes the bound target; the full list stays in
                    // the cache entry. A code that no longer resolves in the scene binds null.
                    ulong ecode = msg.m_targetCodeList[0];
                    skillTarget = user.scene.FindEntity(ecode) as Character;
                }
                skill.BindObject(user, skillTarget);
                skill.OnCreate();
            }
        }

        /**
         *发送触发的技能，目标对象已经选择
         */
        public static void SendTriggerSkill(Character user, uint skillID, ulong targetcode = 0)
        {
            // Only the local user may send; skill id 0 is treated as "no skill".
            if (user == null || (user.IsLocal() == false) || skillID == 0) return;

            List<Character> mainTarget = null;
            SkillProtoClient skillInfo = SkillManager.Instance.GetSkillProto(skillID);
            Character target = user.scene.Find<Character>(targetcode);

            if (skillInfo != null)
            {
                if (target != null)
                {
                    // TriggerTarget 2 or 0 means the skill picks its own target. A supplied target
                    // is used only for other trigger values, and only if it has a model and is not
                    // dead or asleep. A supplied target with trigger value 2 or 0 leaves
                    // mainTarget null, so nothing is sent.
                    if (skillInfo.m_baseData.TriggerTarget != 2
                        && skillInfo.m_baseData.TriggerTarget != 0/*自动释放规则没配置，默认主动目标*/
                        && target.model != null
                        && target.IsDeadOrSleep() == false)
                    {
                        mainTarget = MatchSkillTarget(user, skillID, target);
                    }
                }
                else if (skillInfo.m_baseData.TriggerTarget == 2
                    || skillInfo.m_baseData.TriggerTarget == 0/*自动释放规则没配置，默认主动目标*/)
                {
                    // With no supplied target, a self-targeting trigger picks the hate or nearest
                    // target and expands it into main plus secondary targets.
                    Character mt = null;
                    mt = GetAttackableTarget(user, skillID, float.MaxValue);
                    mainTarget = MatchSkillTarget(user, skillID, mt);
                }

                // The first list entry is the main target and is the one checked for usability;
                // secondaries are sent along without their own usability check.
                if (mainTarget != null && mainTarget.Count > 0 && CanUserUseSkill(user, mainTarget[0], skillID))
                {
                    Skill skill = SkillFactory.Create(skillID);
                    if (skill != null)
                    {
                        List<ulong> targetlist = new List<ulong>();
                        for (int i = 0; i < mainTarget.Count; i++)
                        {
                            targetlist.Add(mainTarget[i].code);
                        }

                        // The request is sent only once the skill is in the cache, so the local
                        // cache and the server request stay in step.
                        if (user.skillCache.EnCache(skill, targetlist) != 0)
                        {
                            skill.BindObject(user, mainTarget[0]);
                            skill.OnCreate();
                            skill.SendRequest();
                        }
                    }
                }
            }
        }

        /**
         *获得一个仇恨最大的对象
         */
        public static Character GetMostHateTarget(Character user)
        {
            Character target = null;
            if (user != null && user.IsLocal())
            {
                // The props hold the code of the top-hatred object; a code not found in the scene
                // gives null.
                ulong targetCode = user.props.GetTopHatredObject();
                target = user.scene.Find<Character>(targetCode);
            }
            return target;
        }

        /**
        * 匹配技能的目标对象
        */
        static List<Character> MatchSecondlyTargetList(Character user, Character mainlyTarget, uint skillID)
        {
            // Secondary targets exist only for skills whose AOE kind is not None; single-target
            // skills return null rather than an empty list.
            SkillProtoClient skill = SkillManager.Instance.GetSkillProto(skillID);
            if (skill != null && skill.m_isAoe != AOEType.None)
            {
                // Every character in the scene is passed as a candidate; the shape test and
                // validity checks in targetSearching cut it down.
                return GetSecondlyTargetList(user.scene.entities.listCharacter, user, mainlyTarget, skillID);
            }
            return null;
        }

        /// <summary>
        /// Returns the main target first, followed by secondaries sorted nearest-first. An invalid
        /// main target is replaced by the hate or nearest target. A null main target is kept when
        /// the skill is not a lock skill (IsMainTargetValid accepts that), so the list may then
        /// hold only secondaries. Returns null only for a null user or skill id 0.
        /// </summary>
        public static List<Character> MatchSkillTarget(Character user, uint skillID, Character mainTarget)
        {
            if (user == null || skillID == 0)
                return null;

            List<Character> target = new List<Character>();
            //单体技能
            if (!IsMainTargetValid(user, skillID, mainTarget))
            {
                mainTarget = GetAttackableTarget(user, skillID, float.MaxValue);
            }
            if (mainTarget != null)
            {
                target.Add(mainTarget);
            }

            // 主目标的次目标
            List<Character> tmp = MatchSecondlyTargetList(user, mainTarget, skillID);
            if (tmp != null)
            {
                target.AddRange(tmp);
            }
            return target;
        }

        /// <summary>
        /// Resolves whom an assist skill lands on. A given target is kept if it passes the assist
        /// checks. Otherwise the result depends on the skill's search type: the local player's
        /// first skill pet, a pet's host, or else the user itself. Returns null when the user or
        /// the skill proto is missing.
        /// </summary>
        static private Character MatchAssistantSkillTarget(uint skillID, Character user, Character target = null)
        {
            SkillProtoClient one = SkillManager.Instance.GetSkillProto(skillID);

            if (user != null && one != null)
            {
                if (target != null && assientAoeSkillConditionCheck(user, target, one, null))
                {
                    return target;
                }
                else
                {
                    target = null;
                }

                // If the local player has pets but none of type SkillPet, target stays null for
                // this search type.
                if (one.m_targetSearchType == TargetSearchType.Type_Client_20140211_1 && user.IsLocalPlayer() && user.petList != null && user.petList.Count > 0)
                {
                    for (int i = 0; i < user.petList.Count; ++i)
                    {
                        if (user.petList[i].petType == PetType.SkillPet)
                        {
                            target = user.petList[i];
                            break;
                        }
                    }
                }
                else if (one.m_targetSearchType == TargetSearchType.Type_Client_20140211_2 && user is Pet)
                {
                    target = (user as Pet).hostEntity;
                }
                else
                {
                    target = user;
                }
            }
            else
            {
                target = null;
            }
            return target;
        }

        public static bool IsMainTargetValid(Character skillUser, uint skillID, Character mainTarget)
        {
            // NPCs are never valid main targets, regardless of skill.
            if (skillUser == null || (mainTarget != null && mainTarget is Npc)) return false;

            // A null target is allowed for non-lock skills, which can be cast without a target;
            // lock skills need one.
            if (mainTarget == null && !SkillManager.Instance.IsLockSkill(skillID))
                return true;

            if (SkillManager.Instance.IsAssistSkill(skillID))
            {
                // For assist skills the target must be exactly the entity
                // MatchAssistantSkillTarget would choose with no hint; any other friendly target
                // is rejected.
                return mainTarget == MatchAssistantSkillTarget(skillID, skillUser);
            }

            return mainTarget != null && !mainTarget.IsLocal() && IsCanBeAttackMainTarget(skillUser, mainTarget, skillID);
        }

        /// <summary>
        /// Extra guard for scanning: the target must exist in the world (have a transform) before
        /// the attack rules run.
        /// </summary>
        private static bool IsHangUpMainTarget(Character user, Character target, uint skillID = 0)
        {
            return target != null && target.transform != null && IsCanBeAttackMainTarget(user, target, skillID);
        }

        /// <summary>
        /// Shared attack check for main targets. With skill id 0 it runs only the basic attack
        /// rules; with a skill it adds skill-type rules and a straight-path test when the target is
        /// within 80% of skill range. Pets may additionally only attack targets within 32 units of
        /// their host.
        /// </summary>
        private static bool IsCanBeAttackMainTarget(Character user, Character target, uint skillID = 0)
        {
            bool result = false;
            if (skillID == 0)
            {
                result = AttackConditionCheck(user, target, null, true);
            }
            else
            {
                result = IsTargetValid(user, target, skillID, true);
            }
      
            // 宠物的距离判断
            if (user is Pet)
            {
                Pet u = user as Pet;
                int length = 32;

                if (user.props.petAttackState == PetState.NONE)
                {
                    length = 32;
                }

                // The pet's reach is measured from the host, not from the pet; a pet without a
                // host entity fails here because CheckDistanceValid needs both ends.
                result = result && CheckDistanceValid(u.hostEntity, target, length);
            }

            // A scene navigator is required even when no skill is given, because the path test may
            // need it.
            return result && user != null && user.scene != null
                && user.scene.navigator != null
                && user.transform != null && target != null
                && target.transform != null
                && (skillID == 0 || MainTagertCheckGoDirect(target, skillID, user));
        }

        private static bool IsSecondTargetValid(Character target, uint skillID, Character skillUser, Character mainTarget = null)
        {
            return IsTargetValid(skillUser, target, skillID, false, mainTarget) && CheckGoDirect(target, skillID, skillUser, mainTarget);
        }

        /// <summary>
        /// For a target within 0.8 of the skill's range (plus its body radius), catch or sprint
        /// skills need a straight walkable path. A target out of that range, or a skill with no
        /// proto, passes, so a target that is far away is not rejected here.
        /// </summary>
        private static bool MainTagertCheckGoDirect(Character mainTarget, uint skillID, Character skillUser)
        {
            bool result = false;
            if (mainTarget != null && skillID != 0 && skillUser != null)
            {
                float skillRange = 0;
                if (CalculationSkillRange(skillID, mainTarget, 0.8f, out skillRange) && CheckDistanceValid(skillUser, mainTarget, skillRange))
                {
                    result = CheckGoDirect(mainTarget, skillID, skillUser);
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Effective reach of a skill, scaled by factor. AOE search uses AoeRange,
        /// near/sector/OBB/search/rectangle types use Ranger, and all others add both. Example: AOE
        /// type, AoeRange 10, factor 0.8, target body radius 1 gives 10 × 0.8 + 1 = 9. Returns
        /// false only when the proto is missing.
        /// </summary>
        public static bool CalculationSkillRange(uint skillID, Character skillMainlyTarget, float factor, out float reslut)
        {
            bool ret = false;
            reslut = 0;
            SkillProtoClient skillDef = SkillManager.Instance.GetSkillProto(skillID);
            if (skillDef != null)
            {
                float skillRange = 0;
                if (skillDef.m_targetSearchType == TargetSearchType.Type_Aoe)
                {
                    skillRange = skillDef.m_baseData.AoeRange * factor;
                }
                else if (skillDef.m_targetSearchType == TargetSearchType.Type_Near || skillDef.m_targetSearchType == TargetSearchType.Type_Sector || skillDef.m_targetSearchType == TargetSearchType.Type_OBB || skillDef.m_targetSearchType == TargetSearchType.Type_SearchTarget || skillDef.m_targetSearchType == TargetSearchType.Type_RectangleStep)
                {
                    skillRange = skillDef.m_baseData.Ranger * factor;
                }
                else
                {
                    skillRange = (skillDef.m_baseData.Ranger + skillDef.m_baseData.AoeRange) * factor;
                }

                // A zero configured range means unlimited: the result becomes float.MaxValue and
                // the body radius is not added.
                if (skillRange == 0)
                {
                    skillRange = float.MaxValue;
                }
                else if (skillMainlyTarget != null)
                {
                    skillRange += skillMainlyTarget.logicBodyRadius;
                }

                reslut = skillRange;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Straight-path test used for catch or sprint effects. Effect kind 1 tests the path from
        /// the skill user to the target; any other nonzero kind tests from the main target to the
        /// target; skills without such effects pass. Missing positions for the chosen start point
        /// give false.
        /// </summary>
        private static bool CheckGoDirect(Character target, uint skillID, Character skillUser = null, Character mainTarget = null)
        {
            bool result = false;
            if (target != null && target.transform != null && target.scene != null && skillID != 0)
            {
                uint i = SkillManager.Instance.IsHaveCatchOrSprintEffect(skillID);
                if (i != 0)
                {
                    if (i == (uint)1 && skillUser != null && skillUser.transform != null)
                    {
                        result = target.scene.navigator.CanGoDirect(skillUser.position2d, target.position2d);

                    }
                    else if (mainTarget != null && mainTarget.transform != null)
                    {
                        result = target.scene.navigator.CanGoDirect(mainTarget.position2d, target.position2d);

                    }
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Applies skill-specific target rules. NPCs are never valid. Assist skills use the
        /// friendly checks; other skills must match the skill's Player or Monster target type and
        /// then pass AttackConditionCheck. CannotRepeatCharacter is excluded so the main target is
        /// not chosen again as a secondary.
        /// </summary>
        private static bool IsTargetValid(Character user, Character target, uint skillID, bool isMainTarget,Character CannotRepeatCharacter = null)
        {
            bool result = false;


            SkillProtoClient skillDef = SkillManager.Instance.GetSkillProto(skillID);
            if (target == null || user == null || skillDef == null) return result;

            if (!(target is Npc))
            {
                if (SkillManager.Instance.IsAssistSkill(skillID))
                {
                    result = assientAoeSkillConditionCheck(user, target, skillDef, CannotRepeatCharacter);
                }
                else
                {
                    if ((skillDef.m_targetType == TargetType.Player && (!(target is Player)))
                        || skillDef.m_targetType == TargetType.Monster && (!(target is Monster))) return result;
                    if (AttackConditionCheck(user, target, CannotRepeatCharacter, isMainTarget))
                    {
                        result = true;
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Friendly-target rules for assist skills; the target must be alive and not the excluded
        /// character, and each of three search types has its own rule. Any other search type
        /// returns false.
        /// </summary>
        static bool assientAoeSkillConditionCheck(Character user, Character target, SkillProtoClient skillDef, Character CannotRepeatCharacter)
        {
            bool result = false;

            if (target.IsDeadOrSleep() == false && !ReferenceEquals(target, CannotRepeatCharacter))
            {

                if (skillDef.m_targetSearchType == TargetSearchType.Type_Client_20140101_1 && target.IsLocal() == true)
                {
                    result = true;
                }
                else if (skillDef.m_targetSearchType == TargetSearchType.Type_Client_20140212)
                {
                    // Operator precedence groups this as local OR ((teammate OR same battle camp
                    // as the local player OR guild-PVP association) AND duel check). So the local
                    // entity passes even when the duel check would fail.
                    if (target.IsLocal() == true || (CheckIsTeammate(target) == true
                        || CheckAssientAoeSkillCamp(target.scene.GetLocalPlayer(), target) == true || CheckAssientAssociationInPanles(user, target) == true) && CheckDuelPanles(user, target) == true)
                    {
                        result = true;
                    }
                }
                else if (skillDef.m_targetSearchType == TargetSearchType.Type_Client_20140211_1 && target.IsLocal() == true)
                {
                    Pet pet = target as Pet;
                    if (pet != null && pet.petType == PetType.SkillPet)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes when the target is not in a duel, or shares the user's camp; missing props fail.
        /// </summary>
        static private bool CheckDuelPanles(Character user, Character target)
        {
            if (user != null && target != null && target.props != null && user.props != null
                && (target.props.IsInDuel == false || target.props.GetBaseProp<int>(RolebaseAttribute.Camp) == user.props.GetBaseProp<int>(RolebaseAttribute.Camp)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A guild mate counts as friendly only while the user's PK mode is guild mode and the user
        /// is in guild PVP.
        /// </summary>
        static bool CheckAssientAssociationInPanles(Character user, Character target)
        {
            bool bres = false;
            if (user != null && user.props != null)
            {
                bres = (PKFlag)user.props.GetBaseProp<int>(RolebaseAttribute.PKMode) == PKFlag.GuildMode
                && IsInAssociation(user, target)
                && user.props.IsInGuildPVP;
            }
            return bres;
        }

        /// <summary>
        /// Shared failure reason written by most checks in this class. It is never reset
        /// automatically between checks, so a later failing check overwrites an earlier one.
        /// </summary>
        static string m_sysCheckMsg = "";

        public static string sysCheckMsg { get { return m_sysCheckMsg; } }

        /// <summary>
        /// Basic hostility rules for a target: alive and selectable, not the excluded character,
        /// and allowed by camp and PK rules. Main targets must also not be PK-protected or under
        /// UnAttack.
        /// </summary>
        static bool AttackConditionCheck(Character user, Character target, Character CannotRepeatCharacter, bool isMainTarget = false)
        {
            bool result = false;
            if (target != null && target.scene != null)
            {
                result = attackPlayerBaseConditionCheck(target)
                    && !ReferenceEquals(target, CannotRepeatCharacter)
                    && CheckCampKill(user, target);

                if (isMainTarget && result)
                {
                    // The PK-protect message is written even though the combined result is
                    // computed afterwards, so the caller sees why the target was refused.
                    bool isPKProtected = target.pfsm.IsExistState((uint)RoleState.PKProtect);
                    if (isPKProtected)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_pkProtectShow);
                    }

                    //角色变身 宠物变身有保护状态 宠物不能被攻击
                    bool blockedByUnAttack = (user is Player && user.pfsm.IsExistState((uint)RoleState.UnAttack) && (target is Player || target is Pet)) ||
           target.pfsm.IsExistState((uint)RoleState.UnAttack);

                    result = result && !isPKProtected && !blockedByUnAttack;
                }
            }

            return result;
        }

        /// <summary>
        /// A target that is faded out, unselectable, an NPC or local is rejected, as is one without
        /// a model or FSM or that is dead or asleep. Fading also writes the blur message.
        /// </summary>
        private static bool attackPlayerBaseConditionCheck(Character target)
        {
            if (target != null && target.model != null && target.IsDeadOrSleep() == false && target.fsm != null)
            {
                bool fadedOut = target.pfsm.IsExistState(FSMStateDef.FadeOut_8);

                if (fadedOut)
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_blur);
                }

                return target.pfsm.IsExistState(FSMStateDef.CantSelected_26) == false  && fadedOut == false && !(target is Npc) && !target.IsLocal();
            }
            return false;
        }

        /// <summary>
        /// Maps each side to its host code if it is a pet, then asks the guild manager whether both
        /// codes share a guild. The owner and target roles are symmetric here.
        /// </summary>
        public static bool IsInAssociation(Character owner, Character target)
        {
            ulong ownercode = target.code;
            ulong targetcode = owner.code;

            Pet pettarget = target as Pet;
            if (pettarget != null) ownercode = pettarget.hostCode;

            Pet petowner = owner as Pet;
            if (petowner != null) targetcode = petowner.hostCode;

            return GuildManager.Instance.IsInSameGuild(targetcode, ownercode);
        }

        /// <summary>
        /// True only when the local player and the target (or the pet's host) are both in the red
        /// battle camp or both in the blue one; a pet with no host entity is rejected.
        /// </summary>
        static bool CheckAssientAoeSkillCamp(LocalPlayer owner, Character target)
        {
            bool result = false;
            if (owner != null && target != null && !(target is Npc))
            {
                Pet pet = target as Pet;
                if (pet != null)
                {
                    if (pet.hostEntity != null)
                    {
                        target = pet.hostEntity;
                    }
                    else
                    {
                        return result;
                    }
                }

                Camp lpCamp = (Camp)owner.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                Camp targetCamp = (Camp)target.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                if ((lpCamp == Camp.CampRedBattle && targetCamp == Camp.CampRedBattle) || (lpCamp == Camp.CampBlueBattle && targetCamp == Camp.CampBlueBattle))
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Decides whether owner may attack target by camp and PK rules. Battle-camp owners may hit
        /// the opposing camp or hostile monsters. An owner in a duel panel gets false with the
        /// message cleared. Remote players and pets go through team, map, counter-attack, red-name
        /// and PK-mode rules. Monsters must be hostile and not guild mates.
        /// </summary>
        public static bool CheckCampKill(Character owner, Character target)
        {
            bool ret = false;
            if (owner != null && owner.props != null && target != null && !(target is Npc))
            {
                Camp ownerCamp = (Camp)owner.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                Camp targetCamp = (Camp)target.props.GetBaseProp<int>(RolebaseAttribute.Camp);

                if (ownerCamp == Camp.CampRedBattle)
                {
                    if (targetCamp == Camp.CampBlueBattle || targetCamp == Camp.CampMonsterEnemies)
                    {
                        ret = true;
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_campWrong);
                    }
                }
                else if (ownerCamp == Camp.CampBlueBattle)
                {
                    if (targetCamp == Camp.CampRedBattle || targetCamp == Camp.CampMonsterEnemies)
                    {
                        ret = true;
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_campWrong);
                    }
                }
                else if (owner.props.IsInDuelPanles())
                {
                    m_sysCheckMsg = string.Empty;
                }
                else if (target is RemotePlayer || target is Pet)
                {
                    // Teammates, including teammates' pets, are never attackable; a pet is mapped
                    // to its host code in CheckIsTeammate.
                    if (!CheckIsTeammate(target))
                    {
                        if (IsMapCanKill())
                        {

                            PKFlag pkMode = (PKFlag)owner.props.GetBaseProp<int>(RolebaseAttribute.PKMode);

                            //对方是否反击我
                            if (IsInCounterAttack(owner, target))
                            {
                                return true;
                            }

                            // Red-named targets are fair game except to a guild-mode owner
                            // attacking a guild mate. E.g. guild mode with a different guild
                            // returns true here; guild mode with the same guild falls through to
                            // the later checks.
                            if (IsRedName(target))
                            {
                                if (pkMode != PKFlag.GuildMode || !IsInAssociation(owner, target))
                                {
                                    return true;
                                }
                            }

                            // Team mode allows attacking any non-teammate that reached this point.
                            if (pkMode == PKFlag.TeamMode)
                            {
                                return true;
                            }

                            if (pkMode == PKFlag.GuildMode)
                            {
                                // In guild mode a non-guild-mate is attackable; a guild mate gets
                                // the team-kill message and false.
                                if (!IsInAssociation(owner, target))
                                {
                                    Debug.LogError("!IsInAssociation(owner, target)");
                                    return true;
                                }
                                m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_teamKillUnValid);
                            }
                            else
                            {
                                m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_NotAllowedNotMatchState);
                            }
                        }
                        else
                        {
                            m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_in_peaceMap);
                        }
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_attackFriend);
                    }
                }
                else if (target is Monster)
                {
                    // Monsters are attackable only when in the hostile-monster camp and not tied
                    // to the owner's guild (a pet-like host mapping does not apply to monsters, so
                    // this compares codes directly).
                    if (targetCamp == Camp.CampMonsterEnemies && !IsInAssociation(owner, target))
                    {
                        ret = true;
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_campFriendly);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps pets on either side to their hosts and asks the attacker's props whether the target
        /// is in its counter-attack set. A missing host gives false.
        /// </summary>
        private static bool IsInCounterAttack(Character user, Character target)
        {
            if (user != null && target != null)
            {
                Character owner = user;
                Character targer = target;

                Pet userPet = user as Pet;
                if (userPet != null)
                {
                    owner = userPet.hostEntity;
                }

                Pet targetPet = target as Pet;
                if (targetPet != null)
                {
                    targer = targetPet.hostEntity;
                }

                if (owner != null && targer != null)
                {
                    return owner.props.IsInCounterAttack(targer);
                }
            }

            return false;
        }

        /// <summary>
        /// Killing between players is allowed only on maps whose configured PK flag is guild or
        /// team mode; no active scene or no map config gives false.
        /// </summary>
        static bool IsMapCanKill()
        {
            bool ret = false;

            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Cfgmapsetting map = Cfgmapsetting.Get((int)scene.mapId);
                if (map != null)
                {
                    if (map.pkflag == (int)PKMode.GuildMode || map.pkflag == (int)PKMode.TeamMode)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        //是否可以PK对决
        public static bool IsCanDuel(Character initiator, Character target)
        {
            bool result = false;
            string msg = null;

            if (initiator != null && initiator.transform != null && initiator.scene != null && initiator.props != null)
            {
                result = CheckDuelInitiator(initiator, out msg) && CheckDuelTarget(target, out msg);
            }

            if (!string.IsNullOrEmpty(msg))
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg);
            }

            return result;
        }

        static bool CheckDuelInitiator(Character initiator, out string msg)
        {

            // Each check sets msg before returning, so after a short-circuit the message is the
            // failing check's own; if all pass, msg ends as the last check's empty string.
            return CheckDuelInitiatorDead(initiator, out msg) &&
                CheckDuelInitiatorInDuel(initiator, out msg) &&
                CheckDuelInitiatorInRequestDuelInterval(initiator, out msg) &&
                CheckMapCanNotDuel(initiator, out msg) &&
                CheckInitiatorDuelLevel(initiator, out msg);
        }

        static bool CheckDuelTarget(Character target, out string msg)
        {
            // Target checks start with presence (transform and props), so later checks can read
            // target props without null tests.
            return CheckDuelDistanceFar(target, out msg) &&
                CheckDuelTargetIsPlayer(target, out msg) &&
                CheckDuelTargetDead(target, out msg) &&
                CheckTargetInDuel(target, out msg) &&
                CheckInBlack(target, out msg) &&
                CheckDuelTargetLevel(target, out msg);
        }

        static bool CheckDuelInitiatorDead(Character initiator, out string msg)
        {
            msg = string.Empty;
            if (!initiator.IsDeadOrSleep()) return true;

            msg = TextManager.GetText_S(TextDef.duel_targetDead);
            return false;
        }

        static bool CheckDuelInitiatorInDuel(Character initiator, out string msg)
        {
            msg = string.Empty;

            // The initiator's plane id is looked up as a map; being in a duel plane means already
            // dueling. A missing map config counts as not dueling.
            Cfgmapsetting map = Cfgmapsetting.Get(initiator.props.GetBaseProp<int>(RolebaseAttribute.PlaneID));
            if (map == null || !MapUtil.MapIsDuelPlanes(map)) return true;

            msg = TextManager.GetText_S(TextDef.duel_hostDueling);
            return false;
        }

        static bool CheckDuelInitiatorInRequestDuelInterval(Character initiator, out string msg)
        {
            msg = string.Empty;
            // Blocks repeat duel requests while the props report the request cool-down interval.
            if (!initiator.props.IsInRequestDuelInterval) return true;

            msg = TextManager.GetText_S(TextDef.duel_timeInveterl);
            return false;
        }

        static bool CheckDuelDistanceFar(Character target, out string msg)
        {
            msg = string.Empty;

            // Fails when the target has no transform or props; the failure text is the
            // distance-far one.
            if (target != null && target.transform != null && target.props != null) return true;

            msg = TextManager.GetText_S(TextDef.duel_distanceFar);
            return false;
        }

        static bool CheckDuelTargetIsPlayer(Character target, out string msg)
        {
            msg = string.Empty;

            // Only remote players can be challenged; failure leaves msg empty, so IsCanDuel shows
            // no prompt.
            if (target is RemotePlayer) return true;

            return false;
        }

        static bool CheckDuelTargetDead(Character target, out string msg)
        {
            msg = string.Empty;
            if (!target.IsDeadOrSleep()) return true;

            msg = TextManager.GetText_S(TextDef.duel_targetDead);
            return false;
        }

        static bool CheckMapCanNotDuel(Character initiator, out string msg)
        {
            msg = string.Empty;

            Cfgmapsetting map = Cfgmapsetting.Get((int)initiator.scene.mapId);
            if (map != null)
            {
                // Duels are allowed only on maps with the common or arena PK flag; other flags
                // give the can't-duel text, and a missing config gives the wrong-map text.
                if (map.pkflag == (int)PKMode.CommonMode || map.pkflag == (int)PKMode.Arena) return true;

                msg = TextManager.GetText_S(TextDef.duel_mapCantDuel);
            }
            else
            {
                msg = TextManager.GetText_S(TextDef.duel_mapWrong);
            }

            return false;
        }

        static bool CheckInitiatorDuelLevel(Character initiator, out string msg)
        {
            msg = string.Empty;

            // Both sides must reach the "wildpk_openlevel" config level; e.g. with an open level
            // of 30 a level-29 initiator fails, and the number 30 is placed into the text.
            int opLevel = Cfgglobalsetup.GetInt("wildpk_openlevel");
            if (initiator.props.GetBaseProp<int>(RolebaseAttribute.Level) >= opLevel) return true;

            msg = string.Format(TextManager.GetText_S(TextDef.duel_hostLevelLow), opLevel);
            return false;
        }

        static bool CheckDuelTargetLevel(Character target, out string msg)
        {
            msg = string.Empty;

            int opLevel = Cfgglobalsetup.GetInt("wildpk_openlevel");
            if (target.props.GetBaseProp<int>(RolebaseAttribute.Level) >= opLevel) return true;

            msg = string.Format(TextManager.GetText_S(TextDef.duel_targetLevelLow), opLevel);
            return false;
        }

        static bool CheckInBlack(Character target, out string msg)
        {
            msg = string.Empty;

            // The target's role id is checked against the local friends blacklist.
            if (!FriendsManager.Instance.IsInBlack(target.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))) return true;

            msg = TextManager.GetText_S(TextDef.duel_targetInBlack);
            return false;
        }

        static bool CheckTargetInDuel(Character target, out string msg)
        {
            msg = string.Empty;

            // Same plane-based duel detection as for the initiator, applied to the target.
            Cfgmapsetting map = Cfgmapsetting.Get(target.props.GetBaseProp<int>(RolebaseAttribute.PlaneID));
            if (map == null || !MapUtil.MapIsDuelPlanes(map)) return true;

            msg = TextManager.GetText_S(TextDef.duel_targetDueling);
            return false;
        }

        /// <summary>
        /// Shows a PK invitation panel. Confirm sends an acknowledgement with result 1 and clears
        /// running task data; cancel sends result 0. Both echo the request's code so the server can
        /// match the answer.
        /// </summary>
        public static void ReceiveDuelRequest(GS2U_BattleLearnRequest msg)
        {
            ButtonInformation confirmButton = new ButtonInformation();
            ButtonInformation cancelButton = new ButtonInformation();

            confirmButton.buttonName = TextManager.Instance.GetTextConfirm();
            confirmButton.buttonDelegate = delegate(UnityEngine.GameObject go)
            {
                U2GS_BattleLearnAck send = new U2GS_BattleLearnAck();
                send.m_code = msg.m_code;
                send.m_result = 1;
                Networker.Instance.SendMessage(send);

                // 非主动回停止目标追踪
                TaskManager.GetInstance().ClearTaskRunningData();
            };


            cancelButton.buttonName = TextManager.Instance.GetTextCancel();
            cancelButton.buttonDelegate = delegate(UnityEngine.GameObject go)
            {
                U2GS_BattleLearnAck send = new U2GS_BattleLearnAck();
                send.m_code = msg.m_code;
                send.m_result = 0;
                Networker.Instance.SendMessage(send);
            };

            string strMessage = string.Format(TextManager.GetText_S(TextDef.duel_invitation), msg.m_name);
            SinglePanelMgr.Instance.MessagePanel(MsgType.PK, strMessage, confirmButton, cancelButton);
        }

        /// <summary>
        /// Shows a high-priority mount invite panel naming the inviter and the pet config's name.
        /// Confirm answers with agree 1 and cancel with agree 0, both echoing the inviter's role
        /// id.
        /// </summary>
        public static void ReceiveMount(GS2U_DoublePetMountInvite msg)
        {
            ButtonInformation confirmButton = new ButtonInformation();
            ButtonInformation cancelButton = new ButtonInformation();

            confirmButton.buttonName = TextManager.Instance.GetTextConfirm();
            confirmButton.buttonDelegate = (go) =>
            {
                //由于特殊原因导致体型错乱
                Character inviter = WorldState.activeScene.entities.FindByID(msg.m_srcRoleID) as Character;
                // Accepting is refused with a prompt when the local player is in the distortion
                // state and its logic scale differs from the inviter's; no answer is sent then. An
                // inviter not found in the scene skips this test.
                if (WorldState.activeScene.GetLocalPlayer().pfsm.IsExistState(FSMStateDef.Distortion_21)
                    && inviter != null
                    && WorldState.activeScene.GetLocalPlayer().logicScale != inviter.logicScale)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.distortion_pet_togeter_text2));

                    return;
                }

                U2GS_DoublePetMountInviteAck send = new U2GS_DoublePetMountInviteAck();
                send.m_srcRoleID = msg.m_srcRoleID;
                send.m_agree = 1;
                Networker.Instance.SendMessage(send);
            };
            cancelButton.buttonName = TextManager.Instance.GetTextCancel();
            cancelButton.buttonDelegate = (go) =>
            {
                U2GS_DoublePetMountInviteAck send = new U2GS_DoublePetMountInviteAck();
                send.m_srcRoleID = msg.m_srcRoleID;
                send.m_agree = 0;
                Networker.Instance.SendMessage(send);
            };

            Cfgpet c = Cfgpet.Get(msg.m_petID);
            string strMessage = string.Format(TextManager.GetText_S(TextDef.pet_futali), msg.m_srcName, c.PetName);
            SinglePanelMgr.Instance.MessagePanel(MsgType.MountInvite, strMessage, confirmButton, cancelButton, 1, MsgPriority.Highest);
        }

        /// <summary>
        /// Pairs a candidate with its squared distance so secondary targets can be sorted
        /// nearest-first.
        /// </summary>
        struct SearchTargetInfo
        {
            public Character target;
            public float distanceSq;

            public SearchTargetInfo(Character target, float distanceSq)
            {
                this.target = target;
                this.distanceSq = distanceSq;
            }
        };


        /////给定搜索 计算查找
        static void targetSearching(List<Character> input, ref List<SearchTargetInfo> output, uint skillID, Character user, Character mainlyTarget)
        {
            SkillProtoClient skillDef = SkillManager.Instance.GetSkillProto(skillID);
            TargetSearchType searchType = skillDef.m_targetSearchType;

            switch (searchType)
            {
                case TargetSearchType.Type_RectangleStep:
                case TargetSearchType.Type_BomShadowBomb:
                    {
                        if (user == null || user.transform == null || mainlyTarget == null || mainlyTarget.transform == null) return;
                        // These types center a circle of AoeRange on the main target, and
                        // distances are measured from the main target too, so sorting favours
                        // characters near the impact point.
                        Common.Math2d.Circle aoeCi = new Common.Math2d.Circle(mainlyTarget.position2d, skillDef.m_baseData.AoeRange);

                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref aoeCi, ref tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = mainlyTarget.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_Client_20140211_1:
                case TargetSearchType.Type_Aoe:
                case TargetSearchType.Type_Client_20140212:
                    {
                        if (user == null || user.transform == null) return;

                        // Circle of AoeRange around the user; distances are from the user.
                        Common.Math2d.Circle aoeCi = new Common.Math2d.Circle(user.position2d, skillDef.m_baseData.AoeRange);

                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref aoeCi, ref tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = user.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_Sector:
                    {
                        if (user == null || user.transform == null) return;

                        // Sector from the user along its facing, radius Ranger + AoeRange, half
                        // angle AoeAngle / 2 in radians. E.g. AoeAngle 90 gives a 45° half angle,
                        // about 0.785 rad.
                        Common.Math2d.Sector seatorData = new Common.Math2d.Sector(user.position2d, skillDef.m_baseData.Ranger + skillDef.m_baseData.AoeRange, user.GetFacingDirection2d(), (skillDef.m_baseData.AoeAngle * Mathf.Deg2Rad * 0.5f));

                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref seatorData, ref tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = user.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_BomSelfOnePath:
                case TargetSearchType.Type_BomRightOnePath:
                    {
                        if (user == null || user.transform == null || mainlyTarget == null || mainlyTarget.transform == null) return;
                        // Same sector shape, but aimed from the user toward the main target rather
                        // than along the facing, so it needs a main target with a transform.
                        Common.Math2d.Sector seatorData = new Common.Math2d.Sector(user.position2d, skillDef.m_baseData.Ranger + skillDef.m_baseData.AoeRange, MathLib.GetDirection(user.position2d, mainlyTarget.position2d), (skillDef.m_baseData.AoeAngle * Mathf.Deg2Rad * 0.5f));
                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref seatorData, ref tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = user.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_OBB:
                    {
                        if (user == null || user.transform == null) return;
                        // Box built from the user's position and facing, with half of AoeAngle (in
                        // the same units as the config, no radian conversion) and Ranger +
                        // AoeRange as its size arguments.
                        Common.Math2d.Obb obbData = new Common.Math2d.Obb(user.position2d, user.GetFacingDirection2d(), skillDef.m_baseData.AoeAngle * 0.5f, skillDef.m_baseData.Ranger + skillDef.m_baseData.AoeRange);

                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(obbData, tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = user.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_BomSelfOnePathOBB:
                    {
                        if (user == null || user.transform == null || mainlyTarget == null || mainlyTarget.transform == null) return;
                        // Same box as the facing OBB case, but oriented toward the main target.
                        Common.Math2d.Obb obbData = new Common.Math2d.Obb(user.position2d,
                            MathLib.GetDirection(user.position2d, mainlyTarget.position2d),
                            skillDef.m_baseData.AoeAngle * 0.5f, skillDef.m_baseData.Ranger + skillDef.m_baseData.AoeRange);
                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(obbData, tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = user.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_BomCrossFour:
                    {
                        if (user == null || user.transform == null) return;
                        Common.Math2d.Obb obbDataA = new Common.Math2d.Obb(user.position2d, user.GetFacingDirection2d(), skillDef.m_baseData.AoeAngle * 0.5f, skillDef.m_baseData.Ranger + skillDef.m_baseData.AoeRange);
                        // Four copies of one box whose axis signs are flipped. E.g. an axis of
                        // (0.6, 0.8) yields (0.6, 0.8), (-0.6, 0.8), (0.6, -0.8) and (-0.6, -0.8).
                        // A candidate counts if it touches any of them.
                        Common.Math2d.Obb[] obbData = new Common.Math2d.Obb[4] { obbDataA, obbDataA, obbDataA, obbDataA };
                        obbData[1].axis = new Vector2(-obbDataA.axis.x, obbDataA.axis.y);
                        obbData[2].axis = new Vector2(obbDataA.axis.x, -obbDataA.axis.y);
                        obbData[3].axis = new Vector2(-obbDataA.axis.x, -obbDataA.axis.y);
                        for (int i = 0; i < input.Count; ++i)
                        {
                            Character tgcode = input[i];
                            Common.Math2d.Circle tgWheel = new Common.Math2d.Circle(tgcode.position2d, tgcode.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(obbData[0], tgWheel) || Common.Math2d.CollisionTest(obbData[1], tgWheel) || Common.Math2d.CollisionTest(obbData[2], tgWheel) || Common.Math2d.CollisionTest(obbData[3], tgWheel))
                            {
                                if (IsSecondTargetValid(tgcode, skillID, user, mainlyTarget) == true)
                                {
                                    float distFromSqr = user.GetSqrDistance2d(tgcode.position2d);
                                    output.Add(new SearchTargetInfo(tgcode, distFromSqr));
                                }
                            }
                        }
                    }
                    break;
                case TargetSearchType.Type_Client_20140211_2:
                case TargetSearchType.Type_Client_20140101_1:
                default:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Cap on secondary targets. For half-lock skills one slot is reserved for the main target,
        /// so MaxEffectCount 5 allows 4 secondaries. A missing proto gives 0, so no secondaries.
        /// </summary>
        private static int SecondlyMaxNum(uint skillID)
        {
            SkillProtoClient skillDef = SkillManager.Instance.GetSkillProto(skillID);
            if (skillDef != null)
            {
                if (SkillManager.Instance.IsHalfLockSkill(skillID))
                {
                    return skillDef.m_baseData.MaxEffectCount - 1;
                }
                else
                {
                    return skillDef.m_baseData.MaxEffectCount;
                }
            }
            return 0;
        }

        /// <summary>
        /// Searches, sorts ascending by squared distance and keeps the closest up to the cap; e.g.
        /// cap 2 with candidates at squared distances 9, 1, 4 keeps the ones at 1 and 4. Returns an
        /// empty list rather than null for no candidates.
        /// </summary>
        private static List<Character> GetSecondlyTargetList(List<Character> entities, Character skillUser, Character mainlyTarget, uint skillID)
        {
            List<SearchTargetInfo> sortArray = new List<SearchTargetInfo>(32);
            List<Character> result = new List<Character>();
            if (entities == null || skillID == 0)
            {
                return result;
            }
            targetSearching(entities, ref sortArray, skillID, skillUser, mainlyTarget);
            sortArray.Sort((SearchTargetInfo left, SearchTargetInfo right) => { return left.distanceSq.CompareTo(right.distanceSq); });
            int resCount = SecondlyMaxNum(skillID);

            for (int i = 0; (i < resCount) && (i < sortArray.Count); ++i)
            {
                result.Add(sortArray[i].target);
            }
            return result;
        }

        /// <summary>
        /// A cached combo skill on the player's blackboard takes precedence. If the target fits it
        /// and it is usable, the combo lookup decides the id, and a zero result clears the cache.
        /// An unusable cached skill is cleared too. Otherwise the first usable skill from the auto
        /// list is taken. Returns 0 when nothing applies.
        /// </summary>
        public static uint MatchSkillID(LocalPlayer user, Character skillTarget = null)
        {
            uint skillID = 0;
            if (user != null)
            {
                PlayerController playerController = user.actionCmdController as PlayerController;
                if (playerController != null && playerController.blackboard != null &&
                    playerController.blackboard.cacheSkillID > 0)
                {
                    //遍历组合技能
                    if (IsMainTargetValid(user, playerController.blackboard.cacheSkillID, skillTarget) && CheckSkillValid(user, playerController.blackboard.cacheSkillID))
                    {
                        skillID = user.skills.CheckComboSkill(playerController.blackboard.cacheSkillID);

                        if (skillID == 0) playerController.blackboard.Erase_CacheSkillID();
                    }
                    else
                    {
                        playerController.blackboard.Erase_CacheSkillID();
                    }
                }

                if (skillID == 0 && user.skills != null)
                {
                    skillID = user.skills.GetUsableSkillFromAutoList(skillTarget);
                }
            }

            return skillID;
        }

        /// <summary>
        /// Pets have no combo cache and use only their auto list; 0 means none usable.
        /// </summary>
        public static uint MatchSkillID(Pet user, Character skillTarget = null)
        {
            if (user != null && user.skills != null)
            {
                return user.skills.GetUsableSkillFromAutoList(skillTarget);
            }

            return 0;
        }

        /// <summary>
        /// Returns the id of the character's general skill, or 0 when it has no skill component.
        /// </summary>
        public static uint MatchGeneralSkillID(Character user)
        {
            uint skillID = 0;

            if (user != null && user.GetSkillCompent() != null)
            {
                skillID = user.GetSkillCompent().generalSkill.m_id;
            }

            return skillID;
        }

        /// <summary>
        /// Pets are judged by their host's code, so a teammate's pet counts as a teammate.
        /// </summary>
        public static bool CheckIsTeammate(Character entity)
        {
            ulong entitycode = entity.code;

            Pet pettarget = entity as Pet;
            if (pettarget != null) entitycode = pettarget.hostCode;

            return NewTeamManager.Instance.IsTeamMember(entitycode);
        }

        /// <summary>
        /// Full usability gate for a cast: local and alive user, acceptable main target, skill
        /// cool-down, charges, energy, weapon and courage, then FSM state. The message is cleared
        /// first, so afterwards it holds the reason from the failing check.
        /// </summary>
        public static bool CanUserUseSkill(Character user, Character target, uint skillID)
        {
            bool result = false;
            if (user != null && skillID != 0)
            {
                m_sysCheckMsg = "";
                result = (user != null) &&
                    CheckUserValid(user) &&
                    IsMainTargetValid(user, skillID, target) &&
                    CheckSkillValid(user, skillID) &&
                    CheckStateValid(user, skillID);
            }
            return result;
        }

        /// <summary>
        /// The user must be local with a current FSM state other than Dead. A dead user and a
        /// non-local user get different messages.
        /// </summary>
        static bool CheckUserValid(Character entity)
        {
            bool result = false;
            if (entity != null && entity.IsLocal() == true && entity.fsm != null)
            {
                PelroTo.EntityFState s = entity.fsm.GetCurrentState();
                if (s != null && s.GetId() != FSMStateDef.Dead_4)
                {
                    result = true;
                }
                else
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_hostDead);
                }
            }
            else
            {
                m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_hostNoLead);
            }
            return result;
        }

        /// <summary>
        /// True when the map config's type is the copy map type; an unknown map id gives false.
        /// </summary>
        public static bool CheckCopyMapType(int mapId)
        {
            Cfgmapsetting cfgData = Cfgmapsetting.Get(mapId);
            if (cfgData != null && cfgData.type == (int)Common.MapTypeCopy.MapType_Copy)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the map config's type is the planes map type; an unknown map id gives false.
        /// </summary>
        public static bool CheckPlanesMapType(int mapId)
        {
            Cfgmapsetting cfgData = Cfgmapsetting.Get(mapId);
            if (cfgData != null && cfgData.type == (int)Common.MapTypeCopy.MapType_Planes)
            {
                return true;
            }
            return false;
        }

        public static void ClearCombatMsg()
        {
            m_sysCheckMsg = string.Empty;
        }

        /// <summary>
        /// Shows a non-empty message as a system prompt and then clears the shared message. The
        /// energy, cool-down and no-use-count texts are dropped silently and left in place, since
        /// the early return skips the clear.
        /// </summary>
        public static void SendCombatMsg(string msg, Character user)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                if (string.Equals(msg, TextManager.GetText_S(TextDef.K_1)) || string.Equals(msg, TextManager.GetText_S(TextDef.skill_cding))
                    || string.Equals(msg, TextManager.GetText_S(TextDef.skill_noUserNumber)))
                {
                    return;
                }
                if (string.Equals(msg, TextManager.GetText_S(TextDef.attack_noMonster)))
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg);
                }
                else
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg);
                }
                m_sysCheckMsg = string.Empty;
            }
        }

        /// <summary>
        /// Checks cool-down, charges, energy, weapon and courage for a local user. The combining
        /// uses &amp;=, so every sub-check runs and may set its own message. The cool-down and
        /// charge messages are written last and so override the others.
        /// </summary>
        public static bool CheckSkillValid(Character user, SkillProtoClient skill)
        {
            bool ret = false;

            if (user != null && skill != null && user.IsLocal())
            {
                SkillComponent sk = user.GetSkillCompent();
                if (sk != null)
                {
                    bool isInCD = sk.IsSkillInCD(skill.m_baseData.SkillID);
                    bool hasUseCount = sk.IsSkillHaveUsabelNumber((uint)skill.m_baseData.SkillID);

                    bool conditionsMet = true;
                    conditionsMet &= CheckEnergyValid(user, skill);
                    conditionsMet &= CheckWeaponValid(user, skill);
                    conditionsMet &= CheckSkillNumber(user, skill);
                    conditionsMet &= CheckSkillCoursge(user, skill);

                    ret = !isInCD && hasUseCount && conditionsMet;

                    if (isInCD)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_cding);
                    }
                    else if (!hasUseCount)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noUserNumber);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Courage skills need full courage: with CostCourage nonzero, current 80 of max 100 fails.
        /// The prompt is shown straight away instead of through the shared message.
        /// </summary>
        static bool CheckSkillCoursge(Character user, SkillProtoClient skill)
        {
            bool ret = true;

            if (user.props != null && skill.m_baseData.CostCourage != 0 && user.props.GetBaseProp<int>(RolebaseAttribute.CurCourage) < user.props.GetBaseProp<int>(RolebaseAttribute.MaxCourage))
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.skill_noEnoughCourage));
                ret = false;
            }

            return ret;
        }

        static bool CheckSkillNumber(Character user, SkillProtoClient skill)
        {
            return CheckSkillNumber(user, (uint)skill.m_baseData.SkillID);
        }

        /// <summary>
        /// Asks the skill component whether the skill still has uses; a non-local user or one
        /// without a skill component fails without a message.
        /// </summary>
        public static bool CheckSkillNumber(Character user, uint id)
        {
            bool ret = false;

            if (user != null && user.IsLocal())
            {
                SkillComponent sk = user.GetSkillCompent();
                if (sk != null)
                {
                    ret = sk.IsSkillHaveUsabelNumber(id);
                    if (!ret)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noUserNumber);
                    }
                }
            }

            return ret;
        }

        public static bool CheckSkillValid(Character user, uint id)
        {
            SkillProtoClient skill = SkillManager.Instance.GetSkillProto(id);
            return CheckSkillValid(user, skill);
        }

        /// <summary>
        /// Compares real 2D distance against length with a 0.01 tolerance; e.g. length 5 accepts
        /// 5.005 but not 5.02. Missing transforms on either side give false.
        /// </summary>
        public static bool CheckDistanceValid(Character user, Character target, float length)
        {
            bool ret = false;
            float addRange = 0.01f;

            if (user != null && target != null && user.transform != null && target.transform != null)
            {
                float distance2d = user.GetDistance2d(target.position2d);
                if (distance2d - addRange <= length)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Compares the current Sp property against the computed cost; a non-local user or missing
        /// props fail without a message.
        /// </summary>
        public static bool CheckEnergyValid(Character user, SkillProtoClient skillProto)
        {
            bool result = false;
            if (user != null && user.IsLocal() == true && user.props != null)
            {
                float curSP = user.props.GetBaseProp<int>(RolebaseAttribute.Sp);
                float needSP = CostActualEnergy(user, skillProto);

                if (curSP >= needSP)
                {
                    result = true;
                }
                else
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.K_1);
                }

            }
            return result;
        }


        /// <summary>
        /// 客户端显示用,按照段数 好蓝用的
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillProto"></param>
        /// <returns></returns>
        public static float GetEnergy(Character user, SkillProtoClient skillProto)
        {
            float energy = 0;

            if (skillProto != null && user != null && user.props != null && skillProto.m_baseData.CostEnergy > 0)
            {
                //蓄力技能
                int times = 1;
                if (skillProto.m_skillType == SkillType.InitiativeStorage) times = skillProto.m_baseData.DurationTimes + 1;

                energy = skillProto.m_baseData.CostEnergy * times;
            }
            return energy;
        }

        /// <summary>
        /// 服务器仅作标记
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillProto"></param>
        /// <returns></returns>
        public static float CostActualEnergy(Character user, SkillProtoClient skillProto)
        {
            float energy = 0;

            if (skillProto != null && user != null && user.props != null)
            {
                int times = 1;
                if (skillProto.m_skillType == SkillType.InitiativeStorage) times = skillProto.m_baseData.DurationTimes + 1;

                //蓝耗
                energy = (skillProto.m_baseData.CostEnergy < 0 ? Math.Abs(skillProto.m_baseData.CostEnergy) : 0) * times;

                //降蓝 除以
                energy /= (1 + user.props.GetBattleProp(AllBattleProp.EnergySave) * engsavefactor);

                //降蓝乘以
                if (skillProto.m_baseData.CastFactor != 0)
                {
                    //技能消耗修改
                    energy *= (1 - user.props.GetBattleProp((AllBattleProp)skillProto.m_baseData.CastFactor));
                }
            }

            return energy;

        }

        static bool CheckStateValid(Character user, uint skillId)
        {
            SkillProtoClient skill = SkillManager.Instance.GetSkillProto(skillId);
            return CheckStateValid(user, skill);
        }

        /// <summary>
        /// Starts from true for a live user with model and FSM, then each blocking state sets
        /// false, so several can apply. Messages follow the same rule: a later one overwrites an
        /// earlier one.
        /// </summary>
        public static bool CheckStateValid(Character user, SkillProtoClient skillProto)
        {
            bool result = false;
            if (user != null && user.model != null && user.pfsm != null && skillProto != null && user.IsDeadOrSleep() == false)
            {
                result = true;

                // Any skill but the self-dash while distorted opens a confirm panel. Confirm asks
                // the server to remove the scale buff; cancel turns off auto fight. The cast is
                // refused either way.
                if (skillProto.m_skillType != SkillType.SelfDash && user.pfsm.IsExistState(FSMStateDef.Distortion_21))
                {
                    //变身状态下点击技能按钮取消变身
                    ButtonInformation ensureButton = new ButtonInformation();
                    ensureButton.buttonName = TextManager.Instance.GetTextConfirm();
                    ensureButton.buttonFunc = delegate()
                    {
                        U2GS_DelBuff send = new U2GS_DelBuff();
                        send.m_code = user.code;
                        // Assumes a scale-type buff exists while distorted; the buff id is read
                        // from it when the button is pressed.
                        send.m_buffID = (uint)user.buffCache.FindBuffByType(BuffEffectType.BuffEffectScale).m_id;
                        Networker.Instance.SendMessage(send);
                    };

                    ButtonInformation cancelButton = new ButtonInformation();
                    cancelButton.buttonName = TextManager.Instance.GetTextCancel();
                    cancelButton.buttonFunc = (delegate()
                    {
                        if (WorldState.activeScene != null)
                        {
                            LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
                            if (player != null && player.IsAutoFightOn())
                            {
                                player.SetAutoFight(false);
                            }
                        }
                    });

                    string msg = TextManager.GetText_S(TextDef.distortion_skill_text);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, msg, ensureButton, cancelButton);

                    result = false;
                }

                // Silence blocks only magic-school skills.
                if (user.pfsm.IsExistState(FSMStateDef.Silence_6) && skillProto.m_school == SkillSchool.Magic)
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_silence);
                    result = false;
                }

                //被缴械或者人体化状态下无法释放需要武器的主动技能
                if (user.pfsm.IsExistState(FSMStateDef.Disarm_7) &&
                    SkillManager.Instance.IsActiveSkill(skillProto.m_skillType) && SkillManager.Instance.IsNeedMainWeapon(skillProto))
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_disarm);
                    result = false;
                }

                //巨兽化或者机甲状态下无法释放主动技能
                if (user.pfsm.IsExistState(FSMStateDef.TwoHel_14) || user.pfsm.IsExistState(FSMStateDef.Mech_15))
                {
                    if (SkillManager.Instance.IsActiveSkill(skillProto.m_skillType))
                    {
                        result = false;
                    }
                }

                // Stun or freeze blocks skills whose Use_Spec is 0. When both states are present
                // the freeze message wins, because it is written second.
                if (user.pfsm.IsExistState(FSMStateDef.Stiff_3, FSMStateDef.Freeze_4) && skillProto.m_baseData.Use_Spec == 0)
                {
                    if (user.pfsm.IsExistState(FSMStateDef.Stiff_3))
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_dizzy);
                    }

                    if (user.pfsm.IsExistState(FSMStateDef.Freeze_4))
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_freeze);
                    }

                    result = false;
                }

            }
            return result;
        }

        /// <summary>
        /// Skills needing a weapon type compare it with the equipment subtype of the item in the
        /// first equipment slot property. An empty slot (id 0) and a mismatch give different
        /// messages. A non-local user fails silently.
        /// </summary>
        static bool CheckWeaponValid(Character user, SkillProtoClient skill)
        {
            bool ret = false;
            if (user != null && skill != null && user.IsLocal())
            {
                if (skill.m_needWeaponType != WeaponType.ALL_WEAPON)
                {
                    int weaponID = user.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
                    if (weaponID == 0)
                    {
                        ret = false;
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_weapon_limit2);
                    }
                    else
                    {
                        Cfgequipment w = Cfgequipment.GetFromDict(weaponID);
                        if (w != null && w.SubType == (int)skill.m_needWeaponType)
                        {
                            ret = true;
                        }
                        else
                        {
                            ret = false;
                            m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noMatchArms);
                        }
                    }
                }
                else
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Radius of the facing sector used by the direction-first target search.
        /// </summary>
        const float m_searchDirRadius = 5;
        /// <summary>
        /// Multiplied by Deg2Rad where used, so it acts as a 30-degree half angle, i.e. a 60-degree
        /// cone.
        /// </summary>
        const float m_searchDirHalfAngleRad = 30;

        /// <summary>
        /// True when any bit of mask is set in flags; e.g. flags 0b1000 with mask 0b1010 gives
        /// true.
        /// </summary>
        public static bool CheckAttackResultMask(uint flags, uint mask)
        {
            return (flags & mask) != 0;
        }

        /// <summary>
        /// Tests the single bit for a result type; e.g. Crit (3) checks bit 8, so flags 9 contains
        /// Crit.
        /// </summary>
        public static bool HasAttackResultFlag(uint flags, AttackResultType type)
        {
            return ((flags & (1 << (int)type)) != 0);
        }

        /// <summary>
        /// Bit positions in the attack-result flags; _End follows Treatment, so it equals 8 and
        /// sizes the parse array.
        /// </summary>
        public enum AttackResultType :
            int
        {
            _Begin = 0,
            Invincible = 0,
            Parry = 1,
            Dodge = 2,
            Crit = 3,
            Hit = 4,
            Block = 5,
            PKProctect = 6,
            Treatment = 7,
            _End,
        }

        /// <summary>
        /// Ready-made masks for the first six result types only.
        /// </summary>
        public enum AttackResultMask :
            int
        {
            Invincible = (1 << (int)AttackResultType.Invincible),
            Parry = (1 << (int)AttackResultType.Parry),
            Dodge = (1 << (int)AttackResultType.Dodge),
            Crit = (1 << (int)AttackResultType.Crit),
            Hit = (1 << (int)AttackResultType.Hit),
            Block = (1 << (int)AttackResultType.Block),
        }

        /// <summary>
        /// Expands flags into one bool per result type, indexed by the type's value. E.g. flags 9
        /// (binary 1001) sets entries 0 (Invincible) and 3 (Crit) and leaves the other six false.
        /// </summary>
        public static bool[] ParseAttackResultFlags(uint flags)
        {
            bool[] r = new bool[(int)AttackResultType._End];
            for (uint i = (uint)AttackResultType._Begin; i < (uint)AttackResultType._End; ++i)
            {
                r[i] = (flags & (1 << (int)i)) != 0;
            }

            return r;
        }

        /// <summary>
        /// 取消锁定敌人属性
        /// </summary>
        /// <param name="target"></param>
        public static void ClearLPLockAttackFlag(Character target)
        {
            // Clears the local player's locked target only when it is this very object, so locks
            // on other targets survive.
            if (target != null)
            {
                LocalPlayer lp = target.scene.GetLocalPlayer();
                if (lp != null)
                {
                    PlayerController playerController = lp.actionCmdController as PlayerController;
                    if (playerController != null && playerController.blackboard != null)
                    {
                        Character t = playerController.blackboard.lockedTarget;
                        if (t != null && ReferenceEquals(t, target))
                        {
                            playerController.blackboard.Erase_LockedTarget();

                        }
                    }
                }
            }
        }

        public static void ClearLPLockAttackFlag(PelnoTra.PlayerBT.Blackboard bd)
        {
        }

        public static void StopLPCombat(PelnoTra.PlayerBT.Blackboard bd)
        {
            // Drops the blackboard's combat data; a null blackboard is ignored.
            if (bd != null)
            {
                bd.EraseCombat();
            }
        }

        /// <summary>
        /// 是否是红名角色
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool IsRedName(Character entity)
        {
            // A character counts as red-named only while alive, with a model and the PK-red state.
            return entity != null && entity.model != null && !entity.IsDeadOrSleep() && entity.pfsm != null && entity.pfsm.IsExistState(FSMStateDef.PKRed_16);
        }

        /// <summary>
        /// A mounted player cannot use skills. With auto attack on, a dismount is requested at once
        /// and false is returned, so a later call can proceed once the player is on foot. Otherwise
        /// the global cool-down must be over.
        /// </summary>
        public static bool CanUseSkill(LocalPlayer lp, PelnoTra.PlayerBT.Blackboard bd)
        {
            bool isok = lp != null && lp.skills.IsNotInGlobalCD() && !lp.mounted;
            if (lp != null && lp.mounted && bd != null && bd.autoAttack)
            {
                lp.RequestMountDownImediately();
                return false;
            }
            return isok;
        }

        public static bool CanUseSkill(Pet pet)
        {
            // Pets are gated only by their global cool-down.
            return pet != null && pet.skills.IsNotInGlobalCD();
        }

        /// <summary>
        /// 是否可以转换至使用技能状态
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool CheckUseSkillFsm(Character entity)
        {
            // Asks the entity's FSM whether it may move into the using-skill state.
            if (entity == null) return false;

            return entity.IsTransAble(FSMStateDef.UsingSkill_16);
        }

        /// <summary>
        /// Subtracts the cost from the locally held Sp, clamped at zero; e.g. 30 Sp with a cost of
        /// 50 leaves 0.
        /// </summary>
        public static void CostSP(Character character, int dashCost)
        {
            if (character != null && character.props != null)
            {
                // 本地缓存当前体力 号消耗后同步服务器上报更新体力
                int curSp = character.props.GetBaseProp<int>(RolebaseAttribute.Sp);
                int tmpSp = Mathf.Max(0, curSp - dashCost);
                character.props.SetBaseProp(RolebaseAttribute.Sp, tmpSp);
            }
        }

        /// <summary>
        /// Same clamped subtraction applied to the locally held current energy; e.g. 30 energy with
        /// a cost of 50 leaves 0.
        /// </summary>
        public static void CostEnergy(Character character, int dashCost)
        {
            if (character != null && character.props != null)
            {
                // 本地缓存当前体力 号消耗后同步服务器上报更新体力
                int curEnergy = character.props.GetBaseProp<int>(RolebaseAttribute.CurEnergy);
                int tmpEnergy = Mathf.Max(0, curEnergy - dashCost);
                character.props.SetBaseProp(RolebaseAttribute.CurEnergy, tmpEnergy);
            }
        }
    }
}
