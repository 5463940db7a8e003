/*
 * Fires a missile at the primary target. When that missile lands, it fires secondary missiles from
 * the primary target to every other code in the target list and applies hit effects, buffs and
 * cached server attack results for each target. When the previous state is a Spell, m_isSpell is
 * set: hit effects then come from the attack results as they are handled, not from missile
 * arrival, and OnEnable resyncs the skill's state timing. Damage is applied in queued actions that
 * read the cached results, and the per-result excuted counter together with skill.hitCount decides
 * how many results are applied. OnDisable marks the skill for deletion.
 */
using UnityEngine;
using static PelroTo.SlotTool;
using PelroTo;
using System;
using System.Collections.Generic;
using PelroTo.VFX;
using UnityEngine.PlayerLoop;
using UnityEngine.Networking;
namespace PelnoTra
{
    public class SputterMissile : MissleState
    {
        public SputterMissile(Skill si) : base(si)
        {
        }
        public override void Initialize(Skill si)
        {
            base.Initialize(si);
        }

        public override bool Uninitialize()
        {
            return base.Uninitialize();
        }
        /// <summary>
        /// Resets the duration and the spell flag together with the base cleanup.
        /// </summary>
        protected override bool UninitializeReal()
        {
            bool result = base.UninitializeReal();

            m_duration = 0.0f;

            m_isSpell = false;
            return result;
        }
        float m_duration = 0.0f;
        /// <summary>
        /// Set by GetDurationTime and cleared only in UninitializeReal.
        /// </summary>
        bool m_isSpell = false;

        public override void Initial()
        {
            m_duration = GetDurationTime(this);
            SetPeriod(m_duration);
        }
        /// <summary>
        /// Besides returning the base duration, this sets m_isSpell. Initial calls it, so the flag
        /// is correct only after Initial has run.
        /// </summary>
        public override float GetDurationTime(SkillState skillState)
        {
            float duration = base.GetDurationTime(skillState);
            if (skill.GetPrevState(this) is Spell)
            {
                m_isSpell = true;
            }
            
            return duration;
        }
        public override void OnEnable()
        {
            base.OnEnable();

            // The animation is scaled to end 0.1 s before the state does. Example: a 1.0 s
            // duration gives 0.9 s.
            float resLen = skill.PlayAnimationWithCustomSpeedScale(this, skillDef.m_baseData.SkillAction, WrapMode.ClampForever, m_duration - 0.1f);
            skill.ResetAnimationLength(this, m_duration - 0.1f);

            skill.PlayActionSound(resLen);
            // After a Spell, the skill's current period and time are reset to this state's period,
            // and then SendSkillSecond is called.
            if (skill.prevState is Spell)
            {
                skill.ResetCurrFsmPeriod(period);
                skill.ResetCurrFsmTime();
                skill.SendSkillSecond();
            }
        }

        public override void OnTick(float dt)
        {
            base.OnTick(dt);
        }

        public override void OnDisable()
        {
            skill.MarkToDelete();

            base.OnDisable();
        }

        public override bool IsFinish()
        {
            return base.IsFinish();
        }

        /// <summary>
        /// Plays the attack effect only when its name is set. The effect is aimed along the owner's
        /// selected-target direction and runs at the attack animation's speed.
        /// </summary>
        public override void OnBegin()
        {
            if (String.IsNullOrEmpty(skillDef.m_baseData.SkillAttackSfx))
                return;
            if (owner != null)
            {

                Vector3 direction = owner.GetCurSelectedTargetDirectionXOZ(Slot.SLT_ROOT);

                //播放和动作绑定的特效，非绑定特效。
                VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.m_attackSfxSlots, ref skill.m_vfxIds, skillDef.m_baseData.AttackSfxBind == 0, direction, skill.GetAnimationSpeed(skillDef.m_baseData.SkillAction, this), skillDef.m_baseData.AttackSfxScal);  //特效的挂载点对应的参数
            }
        }

        /// <summary>
        /// hitCount rises before the target check, so action-linked damage counts this call even
        /// when no missile is fired. On landing the steps run in order: base hit, hit effects
        /// unless in spell mode, buffs, hit effect, primary damage, secondary missiles, then
        /// finish.
        /// </summary>
        public override void OnMissile(int index)
        {
            skill.hitCount++;
            if (skill.targetResult != null && skill.targetResult._targetCodeList != null && skill.targetResult._targetCodeList.Count > 0)
            {
                VFXMissile vfxmi = PlayMissile(skillDef, owner, skill.target);
                if (vfxmi != null)
                {
                    vfxmi.onFinish = delegate(VFXBase sfx)
                    {
                        base.OnHit(index);
                        if (m_isSpell == false)
                        {
                            PlayOnHitEffect(skill.target);
                        }
                        skill.OnTriggerBuffEffect();
                        skill.PlayHitVFX(skill.target, index);
                        OnHitDamage(skill.target);
                        OnSuptterMissile();
                        OnFinish();

                        // The callback can run after the state has been flagged for
                        // uninitialization; in that case the uninitialization happens here, after
                        // the missile's work.
                        if (this.markUninitialize)
                        {
                            Uninitialize();
                        }
                    };
                }
            }
        }
        /// <summary>
        /// Plays the hit effect on the target, records its id on the skill and plays the hit sound.
        /// </summary>
        void OnHitEffect(Character target)
        {
            if (target != null)
            {
                uint beatV = 0;
                VFXHelper.PlayEntitySlotVFX(target, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out beatV, true, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
                skill.m_vfxIds.Add(beatV);
                skill.PlayBeAtkSound();
            }
        }

        /// <summary>
        /// Fires one secondary missile for each code in the list that differs from the primary
        /// target's code, so repeated codes each get a missile. Nothing is fired when skill.target
        /// is null.
        /// </summary>
        void OnSuptterMissile()
        {
            Skill.TargetResult targetResult = skill.targetResult;
            if (targetResult != null && targetResult._targetCodeList != null && targetResult._targetCodeList.Count > 0)
            {
                var targetCodes = targetResult._targetCodeList;
                if (skill.target != null)
                {
                    for (int i = 0; i < targetCodes.Count; ++i)
                    {
                        var targetCode = targetCodes[i];
                        if (targetCode != skill.target.code)
                            OnSuptterEffect((UInt64)skill.target.code, targetCode);
                    }
                }
            }
        }

        /// <summary>
        /// Both ends are looked up by code, and PlayMissile receives whatever Find returns for
        /// them.
        /// </summary>
        void OnSuptterEffect(UInt64 fromTargetCode, UInt64 toTargetCode)
        {
            if (owner != null && owner.scene != null)
            {
                Character fromTarget = owner.scene.Find<Character>(fromTargetCode);
                Character toTarget = owner.scene.Find<Character>(toTargetCode);

                // 喷射技能是从原技能目标开始引出的
                VFXMissile vfxmi = PlayMissile(skillDef, fromTarget, toTarget);
                if (vfxmi != null)
                {
                    vfxmi.onFinish = delegate(VFXBase sfx)
                    {
                        // Secondary hits always use index 0. Buffs are triggered with OnSkillHit
                        // on the secondary target itself instead of through
                        // skill.OnTriggerBuffEffect.
                        base.OnHit(0);
                        if (m_isSpell == false)
                        {
                            PlayOnHitEffect(toTarget);
                        }
                        OnHitDamage(toTarget);
                        skill.PlayHitVFX(toTarget, 0);
                        if (toTarget != null)
                        {
                            if (toTarget != null && toTarget.buffCache!=null)
                            {
                                toTarget.buffCache.TriggerBuff(BuffShowTime.OnSkillHit, skill.skillId);
                            }
                        }
                        OnFinish();

                        if (this.markUninitialize)
                        {
                            Uninitialize();
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Hit effect, dying effect, then offset effect, always for the same target.
        /// </summary>
        void PlayOnHitEffect(Character target)
        {
            OnHitEffect(target);
            PlayDyingEffect(target);

            DisplayOffsetEffect();
        }

        /// <summary>
        /// A null target applies the cached results for every target. Not linked to action: each
        /// result is applied once, at its last damage index. Example: 3 damage entries set excuted
        /// to 2, apply index 2, then raise it to 3, so 3 &lt; 3 blocks any repeat. Linked to
        /// action: results are applied one per call until excuted reaches hitCount.
        /// </summary>
        void OnHitDamage(Character target = null)
        {
            skill.QueueAction(() =>
            {
                if (owner == null || owner.skillCache == null)
                {
                    return true;
                }

                List<GS2U_AttackResultEx> cacheAttackResult = owner.skillCache.GetAttackResultExCache(skill.instId);
                if (cacheAttackResult != null)
                {
                    for (int i = 0; i < cacheAttackResult.Count; i++)
                    {
                        GS2U_AttackResultEx ar = cacheAttackResult[i];
                        if (ar == null || ar.result == null)
                        {
                            continue;
                        }

                        if (owner != null && owner.scene != null)
                        {
                            if (target == null || target.code == ar.result.m_targetCode)
                            {
                                //单段伤害
                                if (!skill.linkToAction && ar.result.m_damageHp != null)
                                {
                                    if (ar.excuted < Math.Max(ar.result.m_damageHp.Count, 1))
                                    {
                                        ar.excuted = ar.result.m_damageHp.Count > 1 ? ar.result.m_damageHp.Count - 1 : 0;
                                        PlayOnHitWithResult(ar.result);
                                        owner.OnHandleAttackResult(ar, ar.excuted);
                                        ar.excuted++;
                                    }
                                }
                                //动作伤害
                                else if (ar.excuted < skill.hitCount)
                                {
                                    PlayOnHitWithResult(ar.result);
                                    owner.OnHandleAttackResult(ar, ar.excuted);
                                    ar.excuted++;
                                }
                            }
                        }
                    }
                }
                return true;
            });
        }
        /// <summary>
        /// Plays hit effects here only in spell mode, looking up the target from the result's code.
        /// </summary>
        void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
        {
            if (ar != null)
            {
                if (m_isSpell && this.owner != null && this.owner.scene != null)
                {
                    Character target = this.owner.scene.Find<Character>(ar.m_targetCode);
                    PlayOnHitEffect(target);
                }
            }
        }
        
        /// <summary>
        /// When not linked to action, each numerical result applies the cached results for all
        /// targets.
        /// </summary>
        public override void OnNumericalResultRecv(int index)
        {
            if (!skill.linkToAction)
            {
                OnHitDamage();
            }
        }
    }
}
