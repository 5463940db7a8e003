/*
 * Builds Skill objects from skill protos and recycles them. Create looks up the proto, takes a
 * spare pooled Skill or makes a new one, and inserts SkillState objects chosen from the proto's
 * type, effect list and base data. States come from per-type pools or from the constructors in
 * CreatSkillState. DestorySkill returns the states and, once all are spare, the skill itself to
 * the pools. The pools are emptied when the game quits to login.
 */
using Common;
namespace PelnoTra
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Each closed generic type has its own static _invoke. This static constructor sets the fields
    /// of all fourteen listed types, so touching any one of them fills them all. Any other T keeps
    /// a null invoke, so GetSkillState&lt;T&gt; relies on T being one of these types.
    /// </summary>
    internal static class CreatSkillState<T> where T : SkillState
    {
        internal static Func<Skill, T> _invoke;
        public static Func<Skill, T> invoke
        {
            get { return _invoke; }
        }

        static CreatSkillState()
        {
            CreatSkillState<Cycle>._invoke = s => { return new Cycle(s); };
            CreatSkillState<Guide>._invoke = s => { return new Guide(s); };
            CreatSkillState<ImmediateMelee>._invoke = s => { return new ImmediateMelee(s); };
            CreatSkillState<Melee>._invoke = s => { return new Melee(s); };
            CreatSkillState<Missile>._invoke = s => { return new Missile(s); };
            CreatSkillState<MultTarget>._invoke = s => { return new MultTarget(s); };
            CreatSkillState<Spell>._invoke = s => { return new Spell(s); };
            CreatSkillState<Sprint>._invoke = s => { return new Sprint(s); };
            CreatSkillState<SputterMissile>._invoke = s => { return new SputterMissile(s); };
            CreatSkillState<SubInstant>._invoke = s => { return new SubInstant(s); };
            CreatSkillState<Traction>._invoke = s => { return new Traction(s); };
            CreatSkillState<TransformModel>._invoke = s => { return new TransformModel(s); };
            CreatSkillState<GoddessSkillState>._invoke = s => { return new GoddessSkillState(s); };
            CreatSkillState<Capture>._invoke = s => { return new Capture(s); };        
        }
    }
    /****************************************************************************
     *
     * Factory to create Skill instances
     *
     ****************************************************************************/
    public static class SkillFactory
    {
        /// <summary>
        /// Cap for each pool. The checks use &lt;=, so a pool holding 100 still accepts one more
        /// and can reach 101 entries.
        /// </summary>
        const int maxCount = 100;
        public delegate Skill CreateFunc(uint instId, SkillProtoClient skillDef);
		
		// Instance Id generator
        static uint InstanceIdGen;
        /// <summary>
        /// Pre-incremented from 0, so generated ids start at 1 and 0 stays available to mean no id,
        /// both for Create's overwriteInstId and for EnCache's return value.
        /// </summary>
        static private uint GenInstanceId() { return ++InstanceIdGen; }

		// Predefined function to create skills
        static Dictionary<string, CreateFunc> m_createFuncs;


        # region add cache
        /// <summary>
        /// Pool of Skill objects. Reused entries stay in the list and are told apart by isSpare.
        /// </summary>
        static  List<Skill> m_skillList;
        /// <summary>
        /// Pools of spare states, one list per concrete runtime state type.
        /// </summary>
        static Common.Collections.Generic.Dictionary<Type, List<SkillState>> m_skillStateListDic;
        # endregion

        static SkillFactory()
        {
            InstanceIdGen = 0;
            m_createFuncs = new Dictionary<string, CreateFunc>();
            m_skillList = new List<Skill>();
            m_skillStateListDic = new Common.Collections.Generic.Dictionary<Type, List<SkillState>>();

            // Pools are dropped when the game quits to login; the instance id counter is not
            // reset.
            Game.Sig.scene.slot_QuitToLogin += OnQuitLogin;
        }

        public static void Register<T>(Func<uint, SkillProtoClient, T> func) where T : Skill
        {
            // Keyed by the name of the delegate's declared return type, so registering two funcs
            // with the same return type name throws from Dictionary.Add.
            m_createFuncs.Add(func.Method.ReturnType.Name, (i, s) => { return func(i, s); });
        }

        /// <summary>
        /// Scans linearly for the first spare pooled skill and re-initializes it in place. A new
        /// Skill is built only when none is spare.
        /// </summary>
        static private Skill GetNewSkill(uint instId, SkillProtoClient skillDef)
        {
            Skill ret = null;
            for (int i = 0; i < m_skillList.Count; ++i)
            {
                var skill = m_skillList[i];
                if (skill.isSpare)
                {
                    skill.Initialize(instId, skillDef);
                    ret = skill;
                    break;
                }
            }
            if (ret == null)
            {
                ret = new Skill(instId, skillDef);
            }
            return ret;
        }

        static private T GetSkillState<T>(Skill skill) where T : SkillState
        {
            T ret = default(T);
            List<SkillState> list = null;
            // The pool is looked up by typeof(T), which matches the GetType() key AddSkillState
            // uses for a concrete state type. The first spare state is re-initialized for this
            // skill; otherwise CreatSkillState<T> builds a new one.
            if (m_skillStateListDic.TryGetValue(typeof(T), out list) && list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    var state = list[i];
                    if (state.isSpare)
                    {
                        ret = state as T;
                        if (ret != null)
                        {
                            ret.Initialize(skill);
                            break;
                        }
                    }
                }
            }
            if (ret == null)
            {
                ret = CreatSkillState<T>.invoke(skill);
            }
            return ret;
        }

        /// <summary>
        /// A Spell-type skill first gets a Spell state. The effect list is then scanned up to the
        /// first type 5 effect, which adds a Sprint state, or the first type 7 effect with Param1
        /// 0, which only sets isCapture. After that, at most one branch below adds the main state,
        /// tested in order: SubSkill, Target, Unnormal 3, GoddessSkill, Misc 1, missile sfx,
        /// capture, Melee, ImmediateMelee.
        /// </summary>
        static private Skill Create(uint instId, SkillProtoClient skillDef)
        {
            Skill ret = null;
            ret = GetNewSkill(instId, skillDef);
            if (skillDef.m_skillType == SkillType.Spell)
            {
                var spellState = GetSkillState<Spell>(ret);
                ret.InsertState(spellState);
            }

            bool isCapture = false;
            var skillProto = Database.Cfgskill.Get(skillDef.m_baseData.SkillID);
            if (skillProto != null && skillProto.Effects != null)
            {
                for (int i = 0; i < skillProto.Effects.Length; i++)
                {
                    var skillEffect = Database.Cfgskill_effect.Get(skillProto.Effects[i]);
                    if (skillEffect != null && skillEffect.EffectType == 5)
                    {
                        var skillState = GetSkillState<Sprint>(ret);
                        ret.InsertState(skillState);
                        break;
                    }
                    else if (skillEffect != null && skillEffect.EffectType == 7 && skillEffect.Param1 == 0)
                    {
                        isCapture = true;
                        break;
                    }
                }
            }

            if (skillDef.m_skillType == SkillType.SubSkill)
            {
                var skillState = GetSkillState<SubInstant>(ret);
                ret.InsertState(skillState);
            }
            else if (skillDef.m_skillType == SkillType.Target)
            {
                // Target skills with an attack sfx get Traction; those without one get Guide.
                if (!string.IsNullOrEmpty(skillDef.m_baseData.SkillAttackSfx))
                {
                    var skillState = GetSkillState<Traction>(ret);
                    ret.InsertState(skillState);
                }
                else
                {
                    var skillState = GetSkillState<Guide>(ret);
                    ret.InsertState(skillState);
                }
            }
            else if (skillDef.m_baseData.Unnormal == 3)
            {
                var skillState = GetSkillState<Melee>(ret);
                ret.InsertState(skillState);
            }
            else if (skillDef.m_skillClass == SkillClass.GoddessSkill)
            {
                var skillState = GetSkillState<GoddessSkillState>(ret);
                ret.InsertState(skillState);
            }
            else if (skillDef.m_baseData.Misc == 1)
            {
                var skillState = GetSkillState<Cycle>(ret);
                ret.InsertState(skillState);
            }
            else if (!string.IsNullOrEmpty(skillDef.m_baseData.SkillMissileSfx) && !skillDef.m_baseData.SkillMissileSfx.Equals("0"))
            {
                // A missile sfx of "0" counts as none. SkillMissileSfxMode values 0, 1 and 2 pick
                // Missile, SputterMissile and MultTarget.
                SkillState skillState = null;
                if (skillDef.m_baseData.SkillMissileSfxMode == 0)
                {
                    skillState = GetSkillState<Missile>(ret);
                }
                if (skillDef.m_baseData.SkillMissileSfxMode == 1)
                {
                    skillState = GetSkillState<SputterMissile>(ret);
                }
                if (skillDef.m_baseData.SkillMissileSfxMode == 2)
                {
                    skillState = GetSkillState<MultTarget>(ret);
                }
                ret.InsertState(skillState);
            }
            else if (isCapture == true)
            {
                var skillState = GetSkillState<Capture>(ret);
                ret.InsertState(skillState);
            }
            else if (skillDef.m_baseData.Skill_GlobeCoolDown != -1 && !string.IsNullOrEmpty(skillDef.m_baseData.SkillAction))
            {
                // Reached only when Skill_GlobeCoolDown is not -1 and SkillAction is set. With -1
                // and an action set, no branch matches and no main state is added.
                var skillState = GetSkillState<Melee>(ret);
                ret.InsertState(skillState);
            }
            else if (string.IsNullOrEmpty(skillDef.m_baseData.SkillAction))
            {
                var skillState = GetSkillState<ImmediateMelee>(ret);
                ret.InsertState(skillState);
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the proto is unknown. A non-zero overwriteInstId is used as given, and
        /// the id counter does not advance.
        /// </summary>
        public static Skill Create(uint skillId, uint overwriteInstId = 0)
        {
            Skill ret = null;
			// get purely data part
            SkillProtoClient skillDef = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            if (skillDef != null)
            {
			    // create from data part
                ret = Create(overwriteInstId != 0 ? overwriteInstId : GenInstanceId(), skillDef);
            }
            return ret;
        }

        /// <summary>
        /// Each state whose Uninitialize returns true goes back to its pool. The skill is then
        /// offered to the pool through UninitializeSkill.
        /// </summary>
        public static void DestorySkill(Skill skill)
        {
            if (skill != null)
            {
                var list = skill.statesList;
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; ++i)
                    {
                        var state = list[i];
                        if (state.Uninitialize())
                        {
                            AddSkillState(state);
                        }
                    }
                }

                UninitializeSkill(skill);
            }
        }

        /// <summary>
        /// Pools the skill only if every state is already spare. Otherwise it returns without
        /// calling Uninitialize and leaves the skill as it is. The Contains check keeps one skill
        /// from being pooled twice.
        /// </summary>
        public static void UninitializeSkill(Skill skill)
        {
            if (skill != null)
            {
                for (int i = 0; i < skill.statesList.Count; ++i)
                {
                    var state = skill.statesList[i];
                    if (state.isSpare == false)
                    {
                        return;
                    }
                }
                skill.Uninitialize();
                if (m_skillList.Count <= maxCount && !m_skillList.Contains(skill))
                {
                    m_skillList.Add(skill);
                }
            }
        }

        /// <summary>
        /// The first state of a type creates its list without any cap check. Later states are added
        /// while the list is within maxCount and skipped when already present.
        /// </summary>
        static public void AddSkillState(SkillState state)
        {
            Type stateType = state.GetType();
            List<SkillState> ret = null;
            if (m_skillStateListDic.TryGetValue(stateType, out ret))
            {
                if (ret.Count <= maxCount && !ret.Contains(state))
                {
                    ret.Add(state);
                }
            }
            else
            {
                ret = new List<SkillState>();
                ret.Add(state);
                m_skillStateListDic.Add(stateType, ret);
                
            }
        }

        static private void OnQuitLogin()
        {
            ClearAll();
        }

        /// <summary>
        /// Drops pooled objects only; skills and states that were handed out are not touched.
        /// </summary>
        static private void ClearAll()
        {
            if (m_skillList != null)
            {
                m_skillList.Clear();
            }
            if (m_skillStateListDic != null)
            {
                m_skillStateListDic.Clear();
            }
                
        }
    }
}
