/*
 * Plays an instant melee hit. Entering the state starts the attack effect on the owner, plays the
 * action sound, and applies every cached attack result issued for the owner's current lifeIndex.
 * Results that arrive later through OnNumericalResultRecv are applied one entry at a time, or only
 * their last entry when the skill is not linked to its action. Leaving the state marks the skill
 * for deletion.
 */
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
	public class ImmediateMelee:SkillState
	{
		public ImmediateMelee(Skill si):base(si)
		{
		}
	
		public override void Initial ()
		{
			SetPeriod(GetDurationTime(this));
		}

		public override void Initialize(Skill si)
		{
			base.Initialize(si);
		}
		public override bool Uninitialize()
		{
			return base.Uninitialize();
		}
		public override void OnTick(float dt)
		{
			base.OnTick(dt);
		}
		
		public override void OnEnable()
		{
            if (owner != null)
            {
                base.OnEnable();
                // The effect is passed true for binding only when AttackSfxBind is 0.
                PelroTo.VFX.VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.m_attackSfxSlots, ref skill.m_vfxIds, skillDef.m_baseData.AttackSfxBind == 0,null,1,skillDef.m_baseData.AttackSfxScal);
                skill.PlayActionSound(1);
                if (owner.skillCache != null)
                {
                    var list = owner.skillCache.GetAttackResultExCache (skill.instId);
                    if(list != null)
                    {
                        if(list == null || list.Count == 0)return;
                        for(int i=0; i < list.Count; i++)
                        {
                            GS2U_AttackResultEx result = list[i];
                            // Results whose user lifeIndex differs from the owner's are skipped.
                            if(result != null && result.result != null && result.result.m_userLifeIndex == owner.lifeIndex)
                            {
                                if(result != null && result.result != null)
                                {
                                    OnHitDamage(result);
                                }
                            }
                        }
                    }
                }
            }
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

		public override void OnNumericalResultRecv(int index)
		{
			GS2U_AttackResultEx nresult = skill.GetNResult(index);

			if(nresult != null && nresult.result != null && nresult.result.m_damageHp != null)
			{
				if (!skill.linkToAction)
				{
					GS2U_AttackResultHandled handled = nresult.result;
					// Without linkToAction only the last entry lands. With 3 entries, excuted is
					// set to 2, entry 2 is applied and excuted becomes 3.
					nresult.excuted = handled.m_damageHp.Count>1?handled.m_damageHp.Count-1:0;
					if(owner != null)
					{
						owner.OnHandleAttackResult(nresult,nresult.excuted);
					}
					nresult.excuted++;	
				}
				else
				{
					OnHitDamage(nresult);
				}
			}
		}
		
		void OnHitDamage(GS2U_AttackResultEx result)
		{
			// Returns without effect or damage when the owner has no skill cache, even though this
			// method doesn't read the cache.
			if(owner == null || owner.skillCache == null)
				return;
			if(skill != null)
			{
				skill.PlayHitVFX(skill.target,0);
			}
			if(result != null && owner != null)
			{
				// Applies the entry at excuted and advances it, so repeated calls walk through the
				// entries in order.
				owner.OnHandleAttackResult(result,result.excuted);
				result.excuted ++;
			}
		}
	}
}
