/*
 * Drives one skill state that stretches a tether effect from the caster to the skill target and
 * then plays hit feedback on that target. Initial fixes the state period, and OnEnable fits the
 * skill animation into that period. OnMoveBegin spawns the tether, and OnHit switches it to its
 * capture mode before playing hit effects. The tether, the hit effect id and the skill are shared
 * across these callbacks. Every effect id that is created is added to the skill's m_vfxIds list,
 * and leaving the state marks the whole skill for deletion.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PelnoTra
{
    public class Capture : SkillState
    {
        /// <summary>
        /// State period in seconds, fixed once in Initial and reused by OnEnable to size the
        /// animation.
        /// </summary>
        private float m_duration;
        /// <summary>
        /// Tether effect created in OnMoveBegin; it stays null if spawning failed, and OnHit checks
        /// for that.
        /// </summary>
        private VFXEffectTraction m_vfxTraction;
        /// <summary>
        /// Id of the most recent hit effect, kept so the next hit can unload it before playing a
        /// new one.
        /// </summary>
        private uint hitVfxID = 0;

        public Capture(Skill si) : base(si)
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
        /// Example: if the base duration is 0 or negative, the period becomes 0.5 s and OnEnable
        /// fits the animation into 0.4 s.
        /// </summary>
        public override void Initial()
        {
            m_duration = GetDurationTime(this);
            if (m_duration <= 0) m_duration = 0.5f;
            SetPeriod(m_duration);
        }

        public override float GetDurationTime(SkillState state)
        {
            return base.GetDurationTime(state);
        }

        /// <summary>
        /// Both animation calls target m_duration - 0.1 s, so the action finishes just before the
        /// state period runs out. The action sound is sized to the length the play call actually
        /// returns.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();

            if (skill != null &&
                skill.skillDef != null)
            {
                float length = skill.PlayAnimationWithCustomSpeedScale(
                                this, skill.skillDef.m_baseData.SkillAction, 
                                WrapMode.ClampForever, m_duration - 0.1f);

                skill.PlayActionSound(length);
                skill.ResetAnimationLength(this, m_duration - 0.1f);
            }
        }

        public override void OnTick(float dt)
        {
            base.OnTick(dt);
        }

        /// <summary>
        /// The skill is marked for deletion before the base disable runs, so exiting this state
        /// ends the whole skill.
        /// </summary>
        public override void OnDisable()
        {
            skill.MarkToDelete();
            base.OnDisable();
        }

        public override bool IsFinish()
        {
            return base.IsFinish();
        }

        public override void OnBegin()
        {
        }

        /// <summary>
        /// Reads the first entry of m_attackSfxSlots, so the skill definition must list at least
        /// one attack slot. The tether plays at the current speed of the skill action animation.
        /// Its id is recorded only when the effect object exists. The endpoints and length are set
        /// only when both characters and their transforms exist.
        /// </summary>
        public override void OnMoveBegin()
        {
            uint vfxId = 0;
            m_vfxTraction = PelroTo.VFX.VFXHelper.PlayEntitySlotMissile<VFXEffectTraction>(owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.m_attackSfxSlots[0]
                                                                            , out vfxId, true, skill.GetAnimationSpeed(skillDef.m_baseData.SkillAction, this), skillDef.m_baseData.AttackSfxScal);
            if (m_vfxTraction != null)
            {
                m_vfxTraction.SetTractionType(VFXEffectTraction.TractionType.Flexible);
                if (skill.target != null &&
                    skill.target.transform != null &&
                    owner != null &&
                    owner.transform != null)
                {
                    m_vfxTraction.SetTarget(owner.transBodyInfoCacheRoot, skill.target.transBodyInfoCacheRoot);
                    // The line length is the current distance, capped at the skill range.
                    float maxlength = Mathf.Min((owner.transform.position - skill.target.transform.position).magnitude, skillDef.m_baseData.Ranger);
                    m_vfxTraction.SetMaxLineLength(maxlength);
                }
                skill.m_vfxIds.Add(vfxId);
            }
        }

        public override void OnEnd()
        {
        }

        private void PlayOnHitEffect(Character target, int index)
        {
            PlayHitVfx(index, target);
            PlayDyingEffect(target);
            DisplayOffsetEffect();
        }

        /// <summary>
        /// The tether is switched to capture before the hit effects play. The effects always go to
        /// skill.target, whatever target the hit index refers to.
        /// </summary>
        public override void OnHit(int index)
        {
            if (m_vfxTraction != null)
            {
                m_vfxTraction.SetCapture();
            }
            PlayOnHitEffect(skill.target, index);
            base.OnHit(index);
        }

        /// <summary>
        /// Unloading the previous id first keeps at most one hit effect from this state alive. An
        /// id of 0 means nothing was spawned, so it is not tracked.
        /// </summary>
        private void PlayHitVfx(int index, Character target)
        {
            if (target != null)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(hitVfxID);
                PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(target, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out hitVfxID,
                    false, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
                if (hitVfxID != 0) skill.m_vfxIds.Add(hitVfxID);
                skill.PlayHitVFX(target, index);
                skill.PlayBeAtkSound();
            }
        }

        /// <summary>
        /// The queued closure returns false while the owner's cache holds no results for this skill
        /// instance. It returns true when the owner or its cache is gone, or once the results have
        /// been walked. Only results whose user life index matches the owner are handled.
        /// </summary>
        private void OnHitDamage()
        {
            skill.QueueAction(() =>
            {
                if (owner == null ||
                    owner.skillCache == null)
                {
                    return true;
                }
                List<GS2U_AttackResultEx> results = owner.skillCache.GetAttackResultExCache(skill.instId);
                if (results == null ||
                    results.Count == 0)
                {
                    return false;
                }
                for (int i = 0; i < results.Count; i++)
                {
                    GS2U_AttackResultEx arEx = results[i];
                    GS2U_AttackResultHandled ar = arEx.result;
                    if (ar != null && 
                        owner != null&&
                        ar.m_userLifeIndex == owner.lifeIndex &&
                        arEx != null && owner != null && ar != null)
                    {
                        // When the skill is not linked to the action, only the last damage entry
                        // is applied. Example: with 3 entries, excuted becomes 2, entry 2 is
                        // handled, and excuted ends at 3.
                        if (!skill.linkToAction && ar.m_damageHp != null)
                        {
                            arEx.excuted = ar.m_damageHp.Count > 1 ? (ar.m_damageHp.Count - 1) : 0;
                            PlayOnHitWithResult(ar);
                            owner.OnHandleAttackResult(arEx, arEx.excuted);
                            arEx.excuted++;
                        }
                        else if (arEx.excuted < skill.hitCount)
                        {
                            PlayOnHitWithResult(ar);
                            owner.OnHandleAttackResult(arEx, arEx.excuted);
                            arEx.excuted++;
                        }
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Plays effects only when the result names the current skill target, which keeps effects
        /// off characters the state is not tracking. The hit index is always 0.
        /// </summary>
        private void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
        {
            if (ar != null &&
                skill.target != null &&
                skill.target.code == ar.m_targetCode)
            {
                PlayOnHitEffect(skill.target, 0);
            }
        }
    }
}
