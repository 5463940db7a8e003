/*
 * A skill state that lasts as long as the skill's animation. It applies cached attack results as
 * soon as it is enabled and applies each later result when it arrives. A result is shown with a
 * missile, which applies the result on landing, when a missile effect name is configured;
 * otherwise it is applied at once as a melee hit. OnDisable marks the skill for deletion.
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
    public class SubInstant : SkillState
    {
        /// <summary>
        /// Starts at 1 s and is replaced by the animation time whenever GetDurationTime runs with a
        /// skill.
        /// </summary>
        float m_durationTime = 1.0f;
        public SubInstant(Skill si) : base(si)
        {
        }
        public override void Initialize(Skill si)
        {
            base.Initialize(si);
        }

        public override bool Uninitialize()
        {
            bool ret = base.Uninitialize();

            m_durationTime = 1.0f;
            return ret;
        }
        public override void Initial()
        {
            SetPeriod(GetDurationTime(this));
        }
        /// <summary>
        /// Stores the animation time as a side effect, so OnEnable's speed factor uses the value
        /// set by Initial.
        /// </summary>
        public override float GetDurationTime(SkillState skillState)
        {
           

            if (skill != null)
            {
                m_durationTime = skill.GetAnimationTime(skillState);
            }
            
            return m_durationTime;
        }
        public override void OnEnable()
        {
            base.OnEnable();
            // A positive duration prevents dividing by zero. The speed factor is AttackSfxDur in
            // seconds divided by the state length. Example: 1000 ms over a 2 s state gives 0.5.
            if (m_durationTime > 0.0f && skillDef.m_baseData.AttackSfxDur > 0)
            {
                VFXHelper.PlayEntitySlotsVFX(owner,
                         skillDef.m_baseData.SkillAttackSfx,
                         skillDef.m_baseData.m_attackSfxSlots,
                         ref skill.m_vfxIds,
                        skillDef.m_baseData.AttackSfxBind == 0,
                         null,
                        skillDef.m_baseData.AttackSfxDur/1000/m_durationTime,
                        skillDef.m_baseData.AttackSfxScal); 
            }
           

            // Results already cached when the state starts are played at once.
            if (owner != null && owner.skillCache != null)
            {
                List<GS2U_AttackResultEx> cacheAttackResult = owner.skillCache.GetAttackResultExCache(skill.instId);
                if (cacheAttackResult != null)
                {
                    if (cacheAttackResult == null || cacheAttackResult.Count == 0)
                    {
                        return;
                    }
                    for (int i = 0; i < cacheAttackResult.Count; i++)
                    {
                        GS2U_AttackResultEx ar = cacheAttackResult[i];
                        if (ar == null || ar.result == null)
                        {
                            continue;
                        }
                        if (!String.IsNullOrEmpty(this.skillDef.m_baseData.SkillMissileSfx))
                        {
                            OnMissile(ar);
                        }
                        else
                        {
                            OnMelee(ar);
                        }
                    }
                }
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
        /// Each later result is fetched by index and sent down the same missile or melee route.
        /// </summary>
        public override void OnNumericalResultRecv(int index)
        {
            GS2U_AttackResultEx nr = skill.GetNResult(index);
            if (nr != null)
            {
                if (!String.IsNullOrEmpty(this.skillDef.m_baseData.SkillMissileSfx))
                {
                    OnMissile(nr);
                }
                else
                {
                    OnMelee(nr);
                }
            }
        }

        /// <summary>
        /// The result is applied when the missile lands, inside a queued action. The hit effect is
        /// played on skill.target, not on the entity found by code. The result is handled even when
        /// that entity is not found.
        /// </summary>
        public void OnMissile(GS2U_AttackResultEx msg)
        {
			if (owner != null && owner.scene != null) {
				
				Character target = owner.scene.Find<Character> (msg.result.m_targetCode);
				VFXMissile vfxmi = PlayMissile (skillDef, owner, target);
				if (vfxmi != null) {
					vfxmi.onFinish = delegate(VFXBase sfx) {

						skill.QueueAction (() => {
							OnFinish ();

							PelroTo.Entity targetEntity = owner.scene.FindEntity (msg.result.m_targetCode);
							if (targetEntity != null) {
								uint beatV = 0;
								VFXHelper.PlayEntitySlotVFX (targetEntity, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out beatV, true, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
								skill.m_vfxIds.Add (beatV);
								skill.PlayHitVFX (skill.target);
								skill.PlayBeAtkSound ();
							}
							if (msg != null && owner != null) {
								owner.OnHandleAttackResult (msg, msg.excuted);
								msg.excuted++;
							}
							return true;
						});



					};
				}

			}
        }

        /// <summary>
        /// Same steps as the missile route but done at once, without queueing. The result is
        /// applied at its current excuted index, and then the count is raised.
        /// </summary>
        public void OnMelee(GS2U_AttackResultEx msg)
        {
            if (this.owner != null && this.owner.scene != null)
            {
                PelroTo.Entity target = this.owner.scene.FindEntity(msg.result.m_targetCode);
                if (target != null)
                {
                    uint beatV = 0;
                    VFXHelper.PlayEntitySlotVFX(target, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out beatV, true, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
                    skill.m_vfxIds.Add(beatV);
                    skill.PlayHitVFX(target as Character);
                    skill.PlayBeAtkSound();
                }

                if (msg != null)
                {
                    this.owner.OnHandleAttackResult(msg, msg.excuted);
                    msg.excuted++;
                }
            }
        }
    }
}
