/*
 * Runs a channelled skill built on Spell. Once the target result fixes the pulse interval, it
 * calls skill.SendSkillSecond every interval until DurationTimes pulses have gone out. Within a
 * pulse it applies damage entries one at a time, at a fifth of the interval. AttackResultHandle
 * arms the hit timer, OnTick counts hitCount up, and OnHitDamage applies one entry per counted hit
 * from the owner's skill cache. Without linkToAction, or once the local player's controller or the
 * server breaks the skill, every remaining entry is applied at once. Fully applied results are
 * removed from the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
	public class Guide:Spell
	{
		protected bool m_isFirstHurt = true;
		/// <summary>
		/// Pulse limit taken from DurationTimes. IsFinish reports done once m_guideCount passes it.
		/// </summary>
		private int m_guideTimes;
		/// <summary>
		/// Millisecond timestamp of the last pulse, despite the name.
		/// </summary>
		protected double m_guideLenth;
		/// <summary>
		/// Seconds between pulses. OnTargetResultRecv replaces it with the target result's time.
		/// </summary>
		protected float m_guideInterval = 3;
		/// <summary>
		/// Seconds between hits inside one pulse. A value of 0 means the hit timer is not armed.
		/// </summary>
		protected float m_hitTime;
		protected float m_tickTime;
		private int m_guideCount = 1;
		protected bool m_isBreakFlag;

		protected int m_cameraShakeId;

		public Guide(Skill si):base(si)
		{
			SetGuideTimes(si);
		}

		public override void Initial()
		{
			m_hitTime = 0;
			SetPeriod(GetDurationTime(this));
		}

		public override void Initialize(Skill si)
		{
			base.Initialize(si);
			// Resets the inherited m_durationTime to 5 seconds until a target result sets it.
			m_durationTime = 5;
			SetGuideTimes(si);
		}

		public override bool Uninitialize()
		{
			bool ret=base.Uninitialize();
			m_guideTimes = 0;
			m_guideCount = 1;  
			m_guideInterval = 3;
			m_guideLenth = 0;
			m_durationTime = 5;
			m_isFirstHurt = true;
			m_hitTime = 0;
			m_tickTime = 0;
			m_isBreakFlag = false;
			m_cameraShakeId = 0;
			return ret;
		}

		private void SetGuideTimes(Skill si)
		{
			if(si != null && si.skillDef != null)
			{
				m_guideTimes = si.skillDef.m_baseData.DurationTimes; 
			}
		}


		public override void OnEnable()
		{
			base.OnEnable();
			m_guideLenth = GameTime.GetNowTimeMillisecond();
		}

		public override void OnTick(float dt)
		{

			// For remote, linked owners, the first cached result is polled until hits are armed.
			// If the wait phase hasn't begun yet, target-result handling also runs here.
			if(skill.owner != null && !skill.owner.IsLocal() && m_hitTime == 0 && skill.linkToAction)
			{
				if(owner != null && owner.skillCache != null)
				{
					List<GS2U_AttackResultEx> rs = owner.skillCache.GetAttackResultExCache(skill.instId);
					if(rs != null && rs.Count > 0 && skill.linkToAction)
					{
						AttackResultHandle(rs[0]);
						if(!m_waitEnd)
						{
							OnTargetResultRecv();
						}
					}
				}
			}


			if(m_hitTime != 0)
			{
				// The first tick after arming applies a hit at once. After that, one more hit
				// lands each time m_tickTime reaches m_hitTime.
				if(m_isFirstHurt){
					m_isFirstHurt = false;
					skill.hitCount ++;
					OnHitDamage();
				}

				m_tickTime += dt;
				if(m_tickTime >= m_hitTime)
				{
					m_tickTime = 0;
					skill.hitCount ++;
					OnHitDamage();
				}
			}
			// Example: with DurationTimes 3, the pulses at counts 1, 2 and 3 call SendSkillSecond.
			// After the third, m_guideCount is 4 and IsFinish reports true.
			if(m_waitEnd)
			{
				double nowTime = GameTime.GetNowTimeMillisecond();
				if(nowTime >= m_guideLenth + m_guideInterval*1000)
				{
					m_guideLenth = nowTime;
					if(m_guideCount <= m_guideTimes)
					{
						skill.SendSkillSecond();
						// Disarms the hit timer. Hits stop until AttackResultHandle re-arms it on
						// the next result.
						m_hitTime = 0;
					}
					m_guideCount ++;
				}
			}

			base.OnTick(dt);
			// For the local player only, the controller's break flag makes OnHitDamage flush every
			// remaining entry.
			if(owner != null && owner.IsLocalPlayer() && owner.actionCmdController != null)
			{
				PlayerController c = owner.actionCmdController as PlayerController;
				if(c != null && c.blackboard != null && c.blackboard.breakSkillFlag)
				{
					m_isBreakFlag = true;
					OnHitDamage();
				}
			}
		}

		public override void OnDisable()
		{
			if(m_cameraShakeId != 0)
			{
				if(owner != null && owner.scene != null)
				{
					owner.scene.FinishShake(m_cameraShakeId);
				}
				m_cameraShakeId = 0;
			}
			// A break from the server flushes all remaining damage before the skill is marked for
			// deletion.
			if(skill.isBreakFromSever)
			{
				m_isBreakFlag = true;
				OnHitDamage();
			}
			skill.MarkToDelete();
			base.OnDisable();
		}

		public override bool IsFinish()
		{
			bool ret = base.IsFinish();
			if(!ret && m_guideCount > m_guideTimes)
			{
				ret=true;
			}
			return ret;
		}

		public override void OnTargetResultRecv ()
		{
			if(skill.hasTResult)
			{
				// Example: a time of 1500 ms with 4 pulses gives an interval of 1.5 s, an
				// m_durationTime of 6 s and a state period of 6 + m_waitTime + 0.2 s. The FSM
				// receives only the 6 s.
				m_guideInterval = skill.targetResult.time/1000f;
				m_durationTime = (m_guideInterval*m_guideTimes);
				SetPeriod(m_durationTime + m_waitTime + 0.2f);
				skill.ResetCurrFsmPeriod(m_durationTime);
				skill.ResetCurrFsmTime();
				m_waitEnd = true;
				m_guideLenth = GameTime.GetNowTimeMillisecond();

				if(period > 0 && m_isShowProgressBar)
				{
					SinglePanelMgr.Instance.ProgressBarPanel.ChangeTime(m_durationTime, false);
				}
			}
		}

		private void PlayOnHitEffect(Character target)
		{
			PlayDyingEffect(target);
			DisplayOffsetEffect();
			PlayHitVfx(target);
		}

		private void PlayHitVfx(Character target)
		{
			if(target != null)
			{
				uint _vfxId = 0;
				PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(target,skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots,out _vfxId,false,null,1,skillDef.m_baseData.BeAtkSfxScal);
				if(_vfxId != 0)
				{
					skill.m_vfxIds.Add(_vfxId);
				}
				skill.PlayHitVFX(target,0);
				skill.PlayBeAtkSound(1);
			}
		}

		public override void OnHit(int index)
		{
			base.OnHit(index);
		}

		protected void OnHitDamage()
		{
			if(owner == null)return;
			SkillCache sc = owner.skillCache;
			if(sc == null || skill == null)return;
			List<GS2U_AttackResultEx> rs = sc.GetAttackResultExCache(skill.instId);
			if(rs == null || rs.Count == 0)return;
			for(int i=0; i < rs.Count; i++)
			{
				GS2U_AttackResultEx result = rs[i];
				if(result != null && result.result != null && owner != null)
				{
					bool handledAll = false;
					// Unlinked or broken skills apply every entry from excuted to the end. For
					// example, excuted 1 of 4 applies entries 1, 2 and 3.
					if(!skill.linkToAction || m_isBreakFlag)
					{
						if(result.result.m_damageHp != null)
						{
							for(int j = result.excuted; j < result.result.m_damageHp.Count; j ++)
							{
								owner.OnHandleAttackResult(result,result.excuted);
								result.excuted ++;
							}
							handledAll = true;
						}
					}
					
					// Otherwise, one entry is applied with its hit effect, and only while fewer
					// entries have been applied than hits counted.
					if(!handledAll && result.excuted < skill.hitCount && result.result != null)
					{
						Character target = owner.scene.Find<Character>(result.result.m_targetCode);
						PlayOnHitEffect(target);
						owner.OnHandleAttackResult(result,result.excuted);
						result.excuted ++;
					}
					// Once excuted equals the entry count, the result is dropped from the cache.
					if(result != null && result.result.m_damageHp != null && result.excuted == result.result.m_damageHp.Count)
					{
						sc.RemoveGuidSkillResult(skill.instId,result.result.m_targetCode);
					}
				}
			}
		}

		public override void OnNumericalResultRecv(int index)
		{

			if(owner != null)
			{
				GS2U_AttackResultEx nresult = skill.GetNResult(index);
				if(skill.owner.IsLocal())
				{
					AttackResultHandle(nresult);
				}
				if(nresult != null && nresult.result != null && nresult.result.m_damageHp != null)
				{
					// Applies all entries from index 0, regardless of excuted, then removes the
					// result from the cache.
					if(!skill.linkToAction || m_isBreakFlag)
					{
						for(int j = 0; j < nresult.result.m_damageHp.Count; j ++)
						{
							owner.OnHandleAttackResult(nresult,j);
						}
						if(owner.skillCache != null)
						{
							owner.skillCache.RemoveGuidSkillResult(skill.instId,nresult.result.m_targetCode);
						}
					}
				}
			}

		}

		protected void AttackResultHandle(GS2U_AttackResultEx nresult)
		{
			// Arms the timer only when it is disarmed. An interval of 3 s gives a hit every 0.6 s,
			// and hitCount restarts at 0 for the new pulse.
			if(nresult != null && m_hitTime == 0)
			{
				m_tickTime = 0;
				skill.hitCount = 0;
				m_hitTime = m_guideInterval/5;
				m_isFirstHurt = true;
			}
		}
	}
}
