/*
 * Runs the firing phase of a single-target skill. It loops the attack animation for the state's
 * duration and launches one projectile at the skill's current target. When that projectile lands,
 * it applies the hit, effects, buffs and the server's cached damage. Damage comes from two entry
 * points, the landing callback and the server's damage push, and both share each result's executed
 * counter so a segment is not replayed. After a cast phase, the hit effect plays per damage result
 * instead of on landing. A missing or dead target ends the skill early through the owner's state
 * machine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using static PelroTo.SlotTool;
using PelroTo.VFX;
using PelnoTra;
using Network.Messages;
using Common;

namespace PelnoTra
{
	public class Missile : MissleState
	{
		/// <summary>
		/// Length of this state in seconds, filled in Initial; the action is played over 0.1 s less
		/// than this.
		/// </summary>
		private float m_duration;
		/// <summary>
		/// True when the state just before this one in the skill is a Spell; decides whether hit
		/// effects play on landing or per damage result.
		/// </summary>
		private bool m_isSpell;
		/// <summary>
		/// Cleared on each enable; IsFinish reports finished when either this flag or the base
		/// timer says so.
		/// </summary>
		private bool m_finishState = false;
		
		public Missile(Skill si) : base(si) {
		}
		
		// 初始化,由对象池创建调用
		public override void Initialize( Skill si ) {
			base.Initialize( si );
		}
		
		// 销毁,调用后对象回池
		public override bool Uninitialize() {
			return base.Uninitialize();
		}
		
		// 真正的销毁
		protected override bool UninitializeReal()
		{
			bool ret = base.UninitializeReal();
			m_duration = 0f;
			m_isSpell = false;
			
			return ret;
		}
		
		// 初始化完成后被技能系统调用，技能系统使用数据,可在此设置时长
		public override void Initial(){
			// GetDurationTime also sets m_isSpell, so this runs before any hit is handled.
			m_duration = GetDurationTime( this );
			SetPeriod(m_duration);
		}
		
		//获取每个状态的执行时间
		public override float GetDurationTime(SkillState skillstate)
		{
			float del_time = base.GetDurationTime(skillstate);
			if(skill.GetPrevState(skillstate) is Spell)
			{
				m_isSpell = true;
			}
			return del_time;
		}
		
		// 当状态开始执行
		public override void OnEnable()
		{
			m_finishState = false;
			base.OnEnable();
			
			// The looping action is fit to the period minus 0.1 s, e.g. a 1.2 s period plays it
			// over 1.1 s; the returned speed scale also paces the action sound.
			float speedScale = skill.PlayAnimationWithCustomSpeedScale(this, skillDef.m_baseData.SkillAction, WrapMode.Loop, m_duration-0.1f);
			skill.ResetAnimationLength( this, m_duration-0.1f);
			//播放音效
			skill.PlayActionSound( speedScale );
			
			// After a cast phase, the owner's state machine timer restarts with this state's
			// period and the new length is sent.
			if(skill.prevState is Spell)
			{
				skill.ResetCurrFsmPeriod(period);
				skill.ResetCurrFsmTime();
				//发送 状态持续时间
				skill.SendSkillSecond();
			}
		}
	
		// 每帧驱动
		public override void OnTick(float dt)
		{
			base.OnTick(dt);
		}
	
		// 当状态结束时
		public override void OnDisable()
		{
			// Flags the skill for deletion before the base class shows leftover floating text and
			// plays remaining damage.
			skill.MarkToDelete();
			
			base.OnDisable();
		}
	
		// 状态是否结束
		public override bool IsFinish()
		{
			bool ret = base.IsFinish() ;
			return m_finishState || ret;
		}
		
		// 状态开始上
		public override void OnBegin()
		{
			if(skill != null && skillDef != null && owner != null)
			{
				// With no attack effect configured there is nothing to play at the start.
				if(string.IsNullOrEmpty(skillDef.m_baseData.SkillAttackSfx))
				{
					return;
				}
				
				Vector3 dir = owner.GetCurSelectedTargetDirectionXOZ();
				// Plays the attack effect on the owner's slots facing the selected target; a bind
				// value of 0 maps to true, and the effect speed follows the action's animation
				// speed.
				VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.m_attackSfxSlots, ref skill.m_vfxIds, skillDef.m_baseData.AttackSfxBind==0?true:false, dir,skill.GetAnimationSpeed(skillDef.m_baseData.SkillAction, this), skillDef.m_baseData.AttackSfxScal);
			}
		}
		
		//开始发射飞弹
		public override void OnMissile(int index)
		{
			// Counted before launching so the one-segment-per-launch damage path can advance.
			skill.hitCount++;
			VFXMissile missile = PlayMissile(skillDef, owner, skill.target);
			skill.PlayMissileSound(1.0f);
			if(missile != null)
			{
				//飞弹飞行结束后,开始播放打击效果与命中伤害
				missile.onFinish = ((VFXBase sfx)=>{
					if(!missleFinished)
					{
						base.OnHit(index);
						if(!m_isSpell)
						{
							// Without a prior cast phase the hit effect plays once here; with one
							// it plays per damage result in PlayOnHitWithResult.
							PlayOnHitEffect(skill.target);
						}
						skill.PlayHitVFX(skill.target, index);
						skill.OnTriggerBuffEffect();
						OnHitDamage();
						OnFinish();
						//需要自动清理资源
						if (markUninitialize)
						{
							Uninitialize();
						}
					}
					
				});
			}
			
			// Single-target skills stop when the target is gone or dead: if the owner is still in
			// UseSkill, this state is disabled, the transition finishes and the first recorded
			// effect is unloaded.
			if(skill.skillDef.m_isAoe == AOEType.None)
			{
				if(skill.target == null)
				{
					//如果是单体技能 并且 目标已死亡 则 发送技能中断信息
					if(owner.fsm.GetCurrentState() is UseSkill)
					{
						UseSkill spell = owner.fsm.GetCurrentState() as UseSkill;
						OnDisable();
						spell.FinishTransition();
						if(skill.m_vfxIds.Count > 0)
						{
							Singleton<VFXManager>.Instance.Unload(skill.m_vfxIds[0]);
						}
					}
					
					return;
				}
				else
				{
					if (skill.target != null && skill.target.IsDead())
					{
						//如果是单体技能 并且 目标已死亡 则 发送技能中断信息
						if(owner.fsm.GetCurrentState() is UseSkill)
						{
							UseSkill spell = owner.fsm.GetCurrentState() as UseSkill;
							OnDisable();
							spell.FinishTransition();
							if(skill.m_vfxIds.Count > 0)
							{
								Singleton<VFXManager>.Instance.Unload(skill.m_vfxIds[0]);
							}
						}
						return;
					}
				}
			}
		}
		
		//播放目标被击效果
		private void PlayOnHitEffect(Character target)
		{
			// Hit effect on the skill target, then the local-player alert, then floating text.
			OnHitEffect();
			//播放鸣屏效果
			PlayDyingEffect(target);
			//播放浮字
			DisplayOffsetEffect();
		}
		
		private void OnHitEffect()
		{
			//技能命中的特效
			if(skill.target != null)
			{
				uint vfxId;
				VFXHelper.PlayEntitySlotVFX(skill.target, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out vfxId, true, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
				// Tracks the effect id with the skill's other effect ids.
				skill.m_vfxIds.Add(vfxId);
				skill.PlayBeAtkSound(1.0f);
			}
		}
		
		//播放伤害
		private void OnHitDamage()
		{
			// Walks the cached results for this skill instance and plays at most one damage
			// segment of each per call.
			if( owner == null || owner.skillCache == null || skill == null)
			{
				return;
			}
			
			List<GS2U_AttackResultEx> list = owner.skillCache.GetAttackResultExCache(skill.instId);
			for( int i=0; list!=null && i<list.Count; ++i )
			{
				GS2U_AttackResultEx each = list[i];
				if(each != null && owner != null && each.result != null)
				{
					GS2U_AttackResultHandled ar = each.result;
					//单体技能设置为显示最后一次伤害的数据
					if(!skill.linkToAction && ar.m_damageHp != null)
					{
						// Jumps to the final segment: 3 segments give index 2, while 1 or 0 give
						// 0. Setting excuted past it afterwards (to 3 here) stops a later call,
						// from the landing or the server push, from playing it again.
						int lastIndex = (ar.m_damageHp.Count > 1 ? ar.m_damageHp.Count - 1 : 0);
						if(each.excuted <= lastIndex)
						{
							each.excuted = lastIndex;
							PlayOnHitWithResult(ar);
							owner.OnHandleAttackResult(each, each.excuted);
							each.excuted++;
						}
					}
					else if(each.excuted < skill.hitCount)
					{
						PlayOnHitWithResult(ar);
						owner.OnHandleAttackResult(each, each.excuted);
						each.excuted++;
					}
				}
			}
		}
		
		//播放受击状态
		private void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
		{
			// Only after a cast phase, and only for the result aimed at the current target, is the
			// hit effect tied to a damage result.
			if(ar != null && m_isSpell)//单段伤害
			{
				if(skill.target != null && skill.target.code == ar.m_targetCode)
				{
					PlayOnHitEffect(skill.target);
				}
			}
		}
		
		//服务器推送伤害时调用
		public override void OnNumericalResultRecv(int index)
		{
			// Server damage is applied at once only when the skill is not linked to its action;
			// otherwise it is left to the projectile's landing.
			if (!skill.linkToAction)
			{
				OnHitDamage();
			}
		}
	}
}
