/*
 * Drives a repeating skill beat. After the cast starts it waits for attack results, then every
 * CastDuration milliseconds it applies one hit from the owner's cached results until the target
 * count is used up, plays one closing impact on the owner, and ends the state. A local owner's
 * results arrive through OnNumericalResultRecv; a remote owner's are polled from the skill cache
 * in OnTick. Both routes go through AttackResultHandle, which grows m_targetCount, stretches the
 * state period and starts the beat on the first result. The owner's model is hidden on hit and
 * shown again, with the skill's buff removed, when the state is disabled.
 */
using System.Collections.Generic;

using UnityEngine;
using PelroTo;


namespace PelnoTra
{
	public class Cycle:SkillState
	{
		/// <summary>
		/// Becomes true once the first attack result has been handled, which switches OnTick from
		/// waiting to the timed hit beat.
		/// </summary>
		private bool m_isBegin;
		/// <summary>
		/// Number of beats fired. Comparing it with m_targetCount picks a hit, the closing impact,
		/// or the end of the state.
		/// </summary>
		private int m_resultIndex;
		/// <summary>
		/// Milliseconds gathered since the last beat. The beat length is subtracted rather than
		/// reset, so leftover time carries into the next beat.
		/// </summary>
		private float m_timeMark;
		/// <summary>
		/// Seconds spent waiting before the first result. GetDurationTime adds this to the
		/// duration.
		/// </summary>
		private float m_timeCount;
		private float m_defaultPeriod = 2;
		/// <summary>
		/// Starts at 3, but OnTargetResultRecv sets it to 0 and each handled result adds its
		/// damage-entry count.
		/// </summary>
		private int m_targetCount = 3;
		private bool m_isFirstResult = true;
		/// <summary>
		/// Reads a global setup value as milliseconds and returns it in seconds, so a setpara of
		/// "500" gives 0.5. It returns 0 when the entry is missing; a non-numeric setpara makes
		/// float.Parse throw.
		/// </summary>
		private static float _aftercast
		{
			get
			{
				var cfg = Database.Cfgglobalsetup.Get("aftercast");
				if(cfg != null)
				{
					return float.Parse(cfg.setpara)*0.001f;
				}
				return 0;
			}
		}
		public Cycle(Skill si):base(si)
		{
		}

		public override void Initial()
		{
			SetPeriod(m_defaultPeriod);
		}

		public override void Initialize(Skill si)
		{
			base.Initialize(si);
		}

		public override bool Uninitialize()
		{
			// Restores every field to its initializer value, so the next use starts with no beats,
			// no waiting time and the default counts.
			bool ret = base.Uninitialize();
			m_isFirstResult = true;
			m_isBegin = false;
			m_resultIndex = 0;
			m_timeMark = 0;
			m_timeCount = 0;
			m_defaultPeriod = 2;
			m_targetCount = 3;
			return ret;
		}

		public override float GetDurationTime(SkillState skillState)
		{
			float duration = 0;
			
			if(skill.targetResult != null)
			{
				// Example: with 3 targets, a CastDuration of 400 and 0.2 s already waited, (3 +
				// 1.5) * 400 / 1000 + 0.2 = 2.0 s.
				duration = (float)((m_targetCount + 1.5f)*skill.skillDef.m_baseData.CastDuration) / 1000f + m_timeCount;
			}
			
			// With no target result, or a product of zero, the duration falls back to the
			// configured aftercast.
			if(duration == 0)
			{
				duration = _aftercast;
			}
			
			return duration;
		}

		public override void OnEnable()
		{
			base.OnEnable();

			float len = skill.PlayAnimation(this, skillDef.m_baseData.SkillAction, WrapMode.Once);
			// The animation length is reset to 0 right after starting, while the length returned
			// by PlayAnimation still times the action sound.
			skill.ResetAnimationLength(this, 0);
			skill.PlayActionSound(len);

			// After a Spell state, the running FSM period and clock restart with this state's
			// period.
			if(skill.prevState is Spell)
			{
				skill.ResetCurrFsmPeriod(period);
				skill.ResetCurrFsmTime();
			}
		}

		public override void OnTick(float dt)
		{
			if(owner == null)return;

			if(m_isBegin)
			{
				m_timeMark +=dt * 1000;
				// Each full CastDuration picks one of three steps. While beats are below
				// m_targetCount, one result is applied. The beat equal to m_targetCount plays the
				// closing impact on the owner. The beat after that disables the state.
				if(m_timeMark >= skill.skillDef.m_baseData.CastDuration)
				{
					if(m_resultIndex < m_targetCount)
					{
						m_timeMark -= skill.skillDef.m_baseData.CastDuration;
						OnHitTarget();
					}
					else if(m_resultIndex == m_targetCount)
					{
						m_timeMark -= skill.skillDef.m_baseData.CastDuration;
						OnHitEffect(owner.code);
						m_resultIndex ++;
					}
					else
					{
						OnDisable();
					}
				}
			}
			else
			{
				m_timeCount += dt;

				// OnNumericalResultRecv ignores remote owners, so each tick polls the first cached
				// result until AttackResultHandle starts the beat.
				if(!skill.owner.IsLocal() && owner != null && owner.skillCache != null)
				{
					List<GS2U_AttackResultEx> rs = owner.skillCache.GetAttackResultExCache(skill.instId);
					if(rs != null && rs.Count > 0)
					{
						AttackResultHandle(rs[0]);
					}
				}
			}

			base.OnTick(dt);
		}
		public override void OnDisable()
		{
            if (owner != null)
            {
                // Shows the owner's model again after OnHit hid it, and removes the buff keyed by
                // this skill's ID.
                base.OnDisable();
                skill.MarkToDelete();
                skill.owner.model.gameObject.SetActive(true);
                owner.buffCache.DeleteBuff((uint)skillDef.m_baseData.SkillID);
            }
		}

		public override bool IsFinish()
		{
			return base.IsFinish();
		}

		public override void OnHit(int index)
		{
            if (skill.owner != null)
            {
                base.OnHit(index);
                // The owner's model stays hidden until OnDisable reactivates it.
                skill.owner.model.gameObject.SetActive(false);
            }
		}
		private void OnHitEffect(ulong targetCode)
		{
			if(owner != null && owner.scene != null)
			{
				Character _target = owner.scene.Find<Character>(targetCode);
				if(_target != null)
				{
					skill.PlayBeAtkSound(1);
					uint _vfxId = 0;
					VFXffect vef = PelroTo.VFX.VFXHelper.PlayEntitySlotMissile<VFXffect>(_target,skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots,out _vfxId,false,1,skillDef.m_baseData.BeAtkSfxScal);
					// Random.Range with int arguments excludes the upper bound, so the yaw is a
					// whole degree from 0 to 358.
					Vector3 angle = new Vector3(0, Random.Range(0, 359), 0);
					if (vef != null && vef.transform != null)
					{
						vef.transform.localEulerAngles = angle;
					}
					skill.m_vfxIds.Add(_vfxId);
					skill.PlayHitVFX(_target,0);
				}
			}
		}

		private void OnHitDamage(ulong targetCode,GS2U_AttackResultEx result)
		{
			// The damage step is queued on the skill, and every path through the action returns
			// true.
			skill.QueueAction (()=>{
				if(owner == null || owner.skillCache == null)
					return true;
				if(owner.skillCache.GetAttackResultExCache (skill.instId) != null && result.result != null && result.result.m_damageHp != null)
				{
					GS2U_AttackResultHandled handled = result.result;
					// Without linkToAction only the last damage entry is applied. With 3 entries,
					// excuted jumps to 2, entry 2 is handled and excuted becomes 3.
					if(!skill.linkToAction)
					{
						result.excuted = handled.m_damageHp.Count>1?handled.m_damageHp.Count-1:0;
					}
					if(result.excuted < handled.m_damageHp.Count)
					{
						owner.OnHandleAttackResult (result,result.excuted);
						result.excuted++;
					}
				}
				return true;
			});
		}
		
		/// <summary>
		/// The first pass picks the first result whose first hit hasn't started. Failing that, the
		/// second pass continues the first result that still has damage entries left. Each call
		/// handles at most one result and counts one beat. If neither pass finds work,
		/// m_resultIndex jumps to m_targetCount so the next beat plays the closing impact.
		/// </summary>
		private void OnHitTarget()
		{

			if(owner != null && owner.skillCache != null)
			{
				List<GS2U_AttackResultEx> rs = owner.skillCache.GetAttackResultExCache(skill.instId);
				var isEnd = true;
				for(int i=0; i<rs.Count; i++)
				{
					GS2U_AttackResultEx result = rs[i];
					if(result.excuted < 1  && result.result != null)
					{
						if(skill.linkToAction)
						{
							OnHitEffect(result.result.m_targetCode);
						}
						OnHitDamage(result.result.m_targetCode,result);
						m_resultIndex ++;
						isEnd = false;
						break;
					}
				}
				
				if(isEnd)
				{
					for(int i=0;i < rs.Count;i++)
					{
						GS2U_AttackResultEx result=rs[i];
						if(result != null && result.result != null && result.result.m_damageHp != null)
						{
							if(result.excuted < result.result.m_damageHp.Count)
							{
								if(skill.linkToAction)
								{
									OnHitEffect(result.result.m_targetCode);
								}
								OnHitDamage(result.result.m_targetCode,result);
								m_resultIndex ++;
								isEnd = false;
								break;
							}
						}
					}
				}
				
				if(isEnd)
				{
					m_resultIndex = m_targetCount;
				}
			}
		}

		public override void OnNumericalResultRecv(int index)
		{
			// Only local owners are handled here, and index must fall inside numericalResults.
			if(skill.owner != null && skill.owner.IsLocal())
			{
				if(skill.numericalResults.Count > index)
				{
					GS2U_AttackResultEx nresult = skill.numericalResults[index].data;
					AttackResultHandle(nresult);
				}
			}
		}

		public override void OnTargetResultRecv ()
		{
			// Zeroes the count so it is rebuilt from the damage entries of the results that
			// follow.
			m_targetCount = 0;
		}

		private void AttackResultHandle(GS2U_AttackResultEx result)
		{
			if(result != null)
			{
				
				if(result!=null && result.result!=null && result.result.m_damageHp!=null)
				{
					// Example: right after OnTargetResultRecv, a result with 2 damage entries
					// makes m_targetCount 2, and the period and FSM are stretched to match.
					m_targetCount += result.result.m_damageHp.Count;
					SetPeriod(GetDurationTime(this));
					skill.ResetCurrFsmPeriod(period);
				}
				// The first result fires a hit at once and starts the beat loop in OnTick.
				if(m_isFirstResult)
				{
					m_isFirstResult = false;
					OnHitTarget();
					m_isBegin = true;
				}
				// Without linkToAction, every result, the first included, also fires an extra
				// OnHitTarget immediately.
				if(!skill.linkToAction)
				{
					OnHitTarget();
				}
			}
		}
	}
}
