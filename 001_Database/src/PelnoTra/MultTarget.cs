/*
 * Runs the firing phase of a multi-target skill. It loops the attack animation for the state's
 * duration and launches one projectile per target code in the skill's target result. Each landing
 * applies the hit, effects, buffs and the damage results for that one target, while a server
 * damage push applies the results for all targets. Damage passes are queued on the skill, and each
 * cached result's executed counter keeps a segment from playing twice. After a cast phase, the hit
 * effect moves from landing to each damage result.
 */
using System.Collections.Generic;
using UnityEngine;
using static PelroTo.SlotTool;
using PelroTo.VFX;
using PelnoTra;

namespace PelnoTra
{
	public class MultTarget : MissleState
	{
		private float m_duration;
		/// <summary>
		/// True when the previous state is a Spell; decides whether hit effects play on landing or
		/// per damage result.
		/// </summary>
		private bool m_isSpell;
		public MultTarget(Skill si) : base(si) {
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
			// GetDurationTime also sets m_isSpell as a side effect.
			m_duration = GetDurationTime( this );
			SetPeriod(m_duration);
		}
		
		//获取每个状态的执行时间
		public override float GetDurationTime(SkillState skillState)
		{
			float del_time = base.GetDurationTime(skillState);
			List<SkillState> stateList = skill.statesList;
			if(skill.GetPrevState(this) is Spell)
			{
				m_isSpell = true;
			}
			return del_time;
		}
		
		// 当状态开始执行
		public override void OnEnable()
		{
			base.OnEnable();

			// The loop is fit to the period minus 0.1 s, e.g. a 1.0 s period plays it over 0.9 s.
			float speedScale = skill.PlayAnimationWithCustomSpeedScale(this, skillDef.m_baseData.SkillAction, WrapMode.Loop, m_duration-0.1f);
			skill.ResetAnimationLength( this, m_duration-0.1f);
			//播放音效
			skill.PlayActionSound( speedScale );

			// After a cast phase, the owner's state machine timer restarts with this period and
			// the new length is sent.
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
			// Marks the skill for deletion before the base class shows floating text and plays any
			// remaining damage.
			skill.MarkToDelete();
			base.OnDisable();
		}
	
		// 状态是否结束
		public override bool IsFinish()
		{
			return base.IsFinish();
		}
		
		// 状态开始上
		public override void OnBegin()
		{
			if(string.IsNullOrEmpty(skillDef.m_baseData.SkillAttackSfx))
			{
				return;
			}
			
			if(owner != null)
			{
				Vector3 dir = owner.GetCurSelectedTargetDirectionXOZ();
				VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.m_attackSfxSlots, ref skill.m_vfxIds, skillDef.m_baseData.AttackSfxBind==0?true:false, dir,skill.GetAnimationSpeed(skillDef.m_baseData.SkillAction, this), skillDef.m_baseData.AttackSfxScal);
			}
		}
		
		//开始发射飞弹
		public override void OnMissile(int index)
		{
			if(skill != null && skill.targetResult != null)
			{
				Skill.TargetResult t_result = skill.targetResult;
				if(t_result != null)
				{
					if(t_result._targetCodeList != null && t_result._targetCodeList.Count > 0)
					{
						List<ulong> targetCodeList = t_result._targetCodeList;
						if( targetCodeList != null )
						{
							for( int i=0; i<targetCodeList.Count; ++i )
							{
								// The list position doubles as the hit index handed to the landing
								// callback.
								MissileTarget(i, targetCodeList[i]);
							}
						}
					}
				}
			}
		}
        
        //发射飞弹给单人
        public void MissileTarget(int index, ulong tagertCode)
        {
        	if(owner == null || owner.scene == null)
        	{
        		return;
        	}
        	// Targets no longer in the scene are skipped without counting a hit or launching.
        	Character tagert = owner.scene.Find<Character>(tagertCode);
			if(tagert == null)
			{
				return;
			}
			// Each launched target raises hitCount by one, so three found targets add three.
			skill.hitCount++;
			VFXMissile missile = PlayMissile(skillDef, owner, tagert);
			
			if(missile != null)
			{
				// On landing it plays the hit, buffs, hit effect and this target's damage.
				// OnFinish then lowers the in-flight count, so the deferred release retried after
				// it can go through.
				missile.onFinish = ((VFXBase sfx)=>{
					base.OnHit(index);
					
					if(!m_isSpell)
					{
						PlayOnHitEffect(tagert);
					}
					skill.OnTriggerBuffEffect();
					skill.PlayHitVFX(tagert, index);
					OnHitDamage(tagert);
					OnFinish();
					//需要自动清理资源
					if (markUninitialize)
					{
						Uninitialize();
					}
				});
			}
        }
		
		//播放目标被击效果
		private void PlayOnHitEffect(Character target)
		{
			OnHitEffect(target);
			//播放鸣屏效果
			PlayDyingEffect(target);
			
			DisplayOffsetEffect();
		}
        
		/// <summary>
		/// Plays the be-attacked effect on the given target and tracks its id with the skill's
		/// effect ids.
		/// </summary>
		private void OnHitEffect(Character target)
		{
			//技能命中的特效
			if(target != null)
			{
				uint vfxId;
				VFXHelper.PlayEntitySlotVFX(target, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out vfxId, true, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
				skill.m_vfxIds.Add(vfxId);
				skill.PlayBeAtkSound(1.0f);
			}
		}
		
		//播放伤害
		private void OnHitDamage(Character target, bool isAll = false)
		{
			// A null target is accepted only for the all-targets pass from the server push.
			if(target == null && !isAll)
			{
				return;
			}
			
			// The damage pass is queued on the skill; the queued function returns true on every
			// path.
			skill.QueueAction(()=>
			{
				if( owner == null || owner.skillCache == null)
				{
					return true;
				}
				
				List<GS2U_AttackResultEx> list = owner.skillCache.GetAttackResultExCache(skill.instId);
				if(list != null)
				{
					for( int i=0; i<list.Count; ++i )
					{
						GS2U_AttackResultEx each = list[i];
						if(each != null && each.result != null && owner != null && owner.scene != null)
						{
							// Keeps only results aimed at the given target, or every result when
							// target is null.
							if(target == null || target.code == each.result.m_targetCode)
							{
								//单体技能设置为显示最后一次伤害的数据
								if(!skill.linkToAction && each.result.m_damageHp != null)
								{
									// Jumps to the last segment: 4 segments give index 3, while 1
									// or 0 give 0. excuted then ends at index + 1, so the landing
									// and the server push cannot both play it.
									int lastSegment = (each.result.m_damageHp.Count > 1 ? each.result.m_damageHp.Count - 1 : 0);
									if(each.excuted <= lastSegment)
									{
										each.excuted = lastSegment;
										PlayOnHitWithResult(each.result);
										owner.OnHandleAttackResult(each, each.excuted);
										each.excuted++;
									}
								}
								else if(each.excuted < skill.hitCount)
								{
									PlayOnHitWithResult(each.result);
									owner.OnHandleAttackResult(each, each.excuted);
									each.excuted++;
								}
							}
						}
					}
				}
				
				return true;
			});
		}
		
		//播放受击状态
		private void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
		{
			// After a cast phase, the hit effect follows each damage result and plays on that
			// result's own target looked up in the scene, which may be null.
			if(ar != null && m_isSpell && owner != null && owner.scene != null)//单段伤害
			{
				Character target = owner.scene.Find<Character>(ar.m_targetCode);
				PlayOnHitEffect(target);
			}
		}
		
		//服务器推送伤害时调用
		public override void OnNumericalResultRecv(int index)
		{
			// Applies every target's results when the server pushes damage, unless the skill is
			// linked to its action.
			if (!skill.linkToAction)
			{
				OnHitDamage(null, true);
			}
		}
	}
}
