/*
 * Runs a timed melee strike that can first carry the owner forward, or up to its target.
 * OnMoveBegin picks a reachable destination with the scene navigator. PlayMove turns the navigator
 * path into arrival times, and OnTick moves the owner along that path by the state's runtime.
 * OnHit gathers the struck characters and queues hit effects and damage on the skill. Damage
 * entries come from the owner's skill cache, one per counted hit, or only the last when the skill
 * isn't linked to its action. After a Spell state, hit effects are played per result instead of
 * per struck character.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Common;

namespace PelnoTra
{
	public class Melee:SkillState
	{
		/// <summary>
		/// Seconds the state lasts, or 0.5 when the base reports nothing. The animation is fitted
		/// to 0.1 s less than this.
		/// </summary>
		private float m_duration;
		/// <summary>
		/// Set by GetDurationTime when the previous state is a Spell. It moves hit effects from
		/// DoHit to PlayOnHitWithResult.
		/// </summary>
		private bool m_isSpell;

		/// <summary>
		/// Id of the last be-attack effect. It is unloaded before the next one plays.
		/// </summary>
		private uint hitVfxID;

		/// <summary>
		/// Path points, paired with cumulative arrival times in seconds. OnTick interpolates only
		/// while both lists have the same count.
		/// </summary>
		private List<Vector2>m_plistPos=new List<Vector2>();
		private List<float>m_plistTime=new List<float>();
		private Vector2? skillToPosition=Vector2.zero;

		/// <summary>
		/// Extra gap kept between the two bodies when moving to the target.
		/// </summary>
		private float m_defaultDistance = 2f;

		public Melee(Skill si):base(si)
		{
		}

		public override void Initialize(Skill si)
		{
			base.Initialize(si);
		}
		public override bool Uninitialize()
		{
			bool ret = base.Uninitialize();
			m_duration = 0;
			m_isSpell = false;
			m_plistPos.Clear();
			m_plistTime.Clear();
			skillToPosition = Vector2.zero;
			return ret;
		}

		public override void Initial()
		{
			m_duration = GetDurationTime(this);
			if(m_duration <=0 ){
				m_duration = 0.5f;
			}
			SetPeriod(m_duration);
		}

		public override float GetDurationTime(SkillState state)
		{
			float durationTime = base.GetDurationTime(state);

			// Besides returning the base duration, this sets m_isSpell; it never clears it, which
			// only Uninitialize does.
			if(skill.GetPrevState(state) is Spell)
			{
				m_isSpell = true;
			}

			return durationTime;
		}
		
		public override void OnEnable()
		{
            base.OnEnable();
            if (skill != null && skill.skillDef != null)
            {
                // Example: a duration of 0.5 scales the animation to 0.4 s. ClampForever holds the
                // last frame for the remaining time.
                var len = skill.PlayAnimationWithCustomSpeedScale(this, skill.skillDef.m_baseData.SkillAction, WrapMode.ClampForever, m_duration - 0.1f);
                skill.PlayActionSound(len);
                skill.ResetAnimationLength(this, m_duration - 0.1f);
                // After a Spell state, the FSM clock restarts with this period and SendSkillSecond
                // is called.
                if (skill.prevState is Spell)
                {
                    skill.ResetCurrFsmPeriod(period);
                    skill.ResetCurrFsmTime();
                    skill.SendSkillSecond();
                }
            }
		}
		public override void OnMoveBegin()
		{
			base.OnMoveBegin();
			// Skips the move when the skill has a Sprint state and targets someone other than the
			// owner.
			if(skill.ContainState<Sprint>() && skill.owner != skill.target)
				return;
			if(skillDef.m_baseData.m_skillMoveDistance > 0)
			{
				SkillMove();
			}
		}

		public override void OnMoveEnd()
		{
			base.OnMoveEnd();
			m_plistPos.Clear();
		}

		private void SkillMove()
		{
			skillToPosition = MoveToPosition();
			if(skillToPosition != null)
			{
				skill.m_toPosition = skillToPosition;
				// The destination is stored on the skill before a request is sent. The request
				// goes out only if the skill hasn't already been used successfully.
				if(!skill.m_isSkillUseSucc)
				{
					skill.SendRequest();
				}
				PlayMove(skillToPosition.Value.x,skillToPosition.Value.y);
			}
		}

		//到达目标点
		private Vector2? MoveToPosition()
		{
			Vector2 toPosition = Vector2.zero;
			if(owner.scene != null && skill.owner.transform != null)
			{	
				Vector2 fromPos = skill.owner.position2d;
				// Uses the skin root's facing, unless a separate target gives the direction
				// instead.
				Vector2 dir = new Vector2(skill.owner.skin.root.forward.x, skill.owner.skin.root.forward.z);
				
				if(skill.target != null && skill.target != skill.owner)
					dir = skill.target.position2d - skill.owner.position2d;
				dir.Normalize();
				toPosition = fromPos + dir * skillDef.m_baseData.m_skillMoveDistance;
                if (skill.target != null && skill.target.transform != null
                    && SkillManager.Instance.CheckSkillHaveEffectByType((uint)skillDef.m_baseData.SkillID, (int)SkillEffectType.ST_MoveToTarget))
				{
					// 移动到目标位置
					Vector2 target = skill.target.position2d - fromPos;
					// Example: with a target 10 away and both radii 0.5 at scale 1, the distance
					// is 10 - 0.5 - 0.5 - 2 = 7. A negative result keeps the owner where it
					// stands.
					float dis = target.magnitude - skill.target.logicBodyRadius - skill.owner.logicBodyRadius * skill.owner.skin.root.lossyScale.x - m_defaultDistance;
					if (dis < 0)
					{
						toPosition = fromPos;
					}
					else
					{
						toPosition = fromPos + dir * dis;
					}
				}
				Navigator navi = owner.scene.navigator;
                if (navi == null)
                    return null;
				if(navi.CanGoDirect(fromPos, toPosition))
				{
					return toPosition;
				}
				else
				{
					// Bisection between the last reachable point and the last blocked point. Five
					// halvings leave a gap of 1/32 of the span, such as 0.25 for 8 units. The
					// final midpoint is returned if reachable, otherwise the last reachable point.
					Vector2 mid = Vector2.Lerp(fromPos, toPosition, 0.5f);
					// 二分法
					for(int i = 0; i < 5; ++i)
					{
						if(navi.CanGoDirect(fromPos, mid))
						{
							fromPos = mid;
						}
						else
						{
							toPosition = mid;
						}
						mid = Vector2.Lerp(fromPos, toPosition, 0.5f);
					}
					if (navi.CanGoDirect(fromPos, mid))
					{
						return mid;
					}
					return fromPos;
				}
			}
			// Null when the scene or the owner's transform is missing. That leaves SkillMove doing
			// nothing.
			return null;
		}

		public void PlayMove(float m_x , float m_y)
		{
			Vector2 toPos = new Vector2(m_x, m_y);
			List<Vector2> subList = owner.scene.navigator.GetPath(owner.position2d, toPos);
			if(subList != null)
			{
				m_plistPos = subList;
				// m_moveTime is in milliseconds and becomes seconds here, spread over the skill's
				// move distance rather than the path length.
				CalcTimeInterval(skillDef.m_baseData.m_skillMoveDistance,skillDef.m_baseData.m_moveTime/1000f);
				// The owner turns only when both coordinates change.
				if(toPos.x != owner.position2d.x && toPos.y != owner.position2d.y)
				{
					owner.SetDirection2d(toPos - owner.position2d);//设置人方向
				}
				// runtime restarts at 0 and drives the interpolation in OnTick.
				runtime = 0.0f;
			}
		}

		//计算角色每帧平移的时间间隔(在总移动距离distance上均匀取出n个点，在总时间lastTime上均匀取出n个点,以时间作为基准值)
		private bool CalcTimeInterval(float distance,float lastTime)
		{
			if(distance <= 0
				|| m_plistPos == null
					|| m_plistTime == null
					|| m_plistPos.Count == 0)
			{
				return false;
			}
			
			m_plistTime.Add(0); //首坐标
			
			Vector2 lastPos = m_plistPos[0];
			Vector2 curPos = Vector2.zero;
			float time = 0.0f;
			float sumDis = 0.0f;
			float dis = 0.0f;
			
			// Example: with a distance of 4, a time of 0.4 and points 1 then 2 units apart, the
			// times are 0, 0.1 and 0.3. A repeated point adds no time, which leaves the time list
			// shorter than the path.
			for(int i = 1; i < m_plistPos.Count; ++i)
			{
				curPos = m_plistPos[i];
				
				if(curPos != lastPos)
				{
					dis = MathLib.GetDistance(lastPos,curPos);
					sumDis += dis;
					time = (sumDis) / (distance) * lastTime;
					
					m_plistTime.Add(time);
				}
				
				lastPos = curPos;
			}
			
			return true;
		}

		public override void OnTick(float dt)
		{
			//踏杯移动
			if(m_plistPos.Count != 0)
			{
				if(owner != null )
				{
                    // Movement continues while the owner has no transform or is more than 0.1 from
                    // the target result's position.
                    if (owner.transform == null || !(owner.GetDistance2d(skill.targetResult.pos) <= 0.1f))
                    {
                        if (m_plistPos.Count == m_plistTime.Count)
                        {
                            for (int i = 1; i < m_plistTime.Count; ++i)
                            {
                                // Stops once runtime passes the final time. Otherwise the first
                                // segment ending at or after runtime is used. Example: with times
                                // 0, 0.1 and 0.3 and a runtime of 0.2, t = (0.2 - 0.1) / 0.2 =
                                // 0.5, so the owner sits halfway along the second segment.
                                if (m_plistTime[i] <= runtime && m_plistTime.Count <= i + 1)
                                {
                                    break;
                                }
                                else if (m_plistTime[i] >= runtime)
                                {
                                    Vector2 vLastPos = m_plistPos[i - 1];
                                    Vector2 vCurPos = m_plistPos[i];
                                    float dLastTime = m_plistTime[i - 1];
                                    float dCurTime = m_plistTime[i];

                                    float MoveT = ((float)runtime - dLastTime) / (dCurTime - dLastTime);
                                    MoveT = Mathf.Clamp01(MoveT);
                                    Vector2 pos = Vector2.Lerp(vLastPos, vCurPos, MoveT);
                                    // Places the interpolated point on the ground.
                                    owner.RayCastToGroundXOZ(pos);
                                    break;
                                }
                            }
                        }
                    }
				}
			}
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

		public override void OnBegin()
		{
			// The attack effect plays at the same speed as the skill animation.
			PelroTo.VFX.VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.m_attackSfxSlots, ref skill.m_vfxIds, skillDef.m_baseData.AttackSfxBind == 0,null,skill.GetAnimationSpeed(skillDef.m_baseData.SkillAction,this),skillDef.m_baseData.AttackSfxScal);
		}

		private void PlayOnHitEffect(Character target,int index)
		{
			PlayHitVfx(index,target);
			PlayDyingEffect (target);
			DisplayOffsetEffect();
		}
		
		public override void OnHit(int index)
		{
			base.OnHit(index);

			// Counts OnHit calls. Linked damage applies at most one entry per counted hit.
			skill.hitCount ++;
			if(skill.target != null && owner != null && owner.skillCache != null)
			{
				if(skill.targetResult != null && skill.targetResult.targetCodeList != null)
				{
					for(int i=0; i<skill.targetResult.targetCodeList.Count; i++)
					{
						Character target = WorldState.activeScene.entities.Find(skill.targetResult.targetCodeList[i]) as Character;
						if(target != null)
						{
							DoHit(index,target);
						}
						// Stops walking the list if the skill or its target data was cleared
						// during a hit.
						if(skill == null || skill.targetResult == null || skill.targetResult.targetCodeList == null)
						{
							return;
						}
					}
				}
				if(skill.target != owner)
				{
					Character target = skill.target;
					DoHit(index,target);
				}
			}
		}

		protected void DoHit(int index,Character target)
		{
			// Acts only when the cached result for this hit index belongs to the target's current
			// lifeIndex.
			if(owner.skillCache.GetAttackResultTargetLifeIndex (skill.instId,index) == target.lifeIndex)
			{
				// In Spell mode the effect is skipped here and played from results in
				// PlayOnHitWithResult.
				if(!m_isSpell)
				{
					skill.QueueAction (()=>{
						PlayOnHitEffect (target,index);
						return true;
					});
				}
				OnHitDamage();
			}
		}
		
		void PlayHitVfx(int index ,Character target)
		{
			if(target != null)
			{
				// Unloads the previous be-attack effect before playing a new one.
				Singleton<VFXManager>.Instance.Unload(hitVfxID);
				PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(target,skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots,out hitVfxID,false,null,1,skillDef.m_baseData.BeAtkSfxScal);
				if(hitVfxID != 0)
				{
					skill.m_vfxIds.Add(hitVfxID);
				}
				skill.PlayHitVFX(target,index);
				skill.PlayBeAtkSound(1);
			}
		}
		void OnHitDamage()
		{
			skill.QueueAction (()=>{
				if(owner == null || owner.skillCache == null)
					return true;
				var list = owner.skillCache.GetAttackResultExCache (skill.instId);
				// Returns false when the cache has no results; every other path returns true.
				if(list == null || list.Count == 0)return false;
				for(int i=0; i < list.Count; i++)
				{
					GS2U_AttackResultEx result = list[i];
					var hd = result.result;
					if(hd != null && owner != null && hd.m_userLifeIndex == owner.lifeIndex && result != null && owner != null && hd != null)
					{
						// Unlinked: excuted is set to the last entry and applied once. Later calls
						// find excuted past the last entry and do nothing.
						if(!skill.linkToAction && hd.m_damageHp != null)
						{
							int last = hd.m_damageHp.Count>1?hd.m_damageHp.Count-1:0;
							if(result.excuted <= last)
							{
								result.excuted = last;
								PlayOnHitWithResult(hd);
								owner.OnHandleAttackResult(result,result.excuted);
								result.excuted++;
							}
						}
						else if(result.excuted < skill.hitCount)
						{
							PlayOnHitWithResult(hd);
							owner.OnHandleAttackResult(result,result.excuted);
							result.excuted ++;
						}
					}
				}
				return true;
			});
		}

		void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
		{
			// Plays only in Spell mode, and only for the skill's own target.
			if(ar != null && m_isSpell)
			{
                if (skill.target != null && skill.target.code == ar.m_targetCode)
                {
                    PlayOnHitEffect(skill.target, 0);
                }
			}
		}
		
		public override void OnNumericalResultRecv(int index)
		{
			// Each numerical result runs the same queued damage pass that OnHit uses.
			OnHitDamage();
		}
	}
}
