/*
 * Base for the timed phases of a skill. It holds a phase's period and elapsed time, borrows the
 * owner and definition from the skill on first use, and counts projectiles in flight. Subclasses
 * override the lifecycle hooks such as Initial, OnEnable, OnTick, OnDisable and IsFinish, and
 * event hooks such as OnMissile and the server result callbacks. PlayMissile raises the in-flight
 * count and OnFinish lowers it. On disable, leftover floating text and unplayed damage segments
 * are flushed, and Uninitialize resets everything and marks the object spare.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo.VFX;

namespace PelnoTra
{
	public class SkillState
	{
		/// <summary>
		/// Phase length in seconds; IsFinish compares runtime against it, and FinishState zeroes it
		/// to end the phase at the next check.
		/// </summary>
		private float m_period = 1f;
		private float m_startTime = 0f;
		private float m_runtime = 0f;
		private Skill m_skill = null;
		private Character m_owner = null;
		private SkillProtoClient m_skillDef = null;
		private bool m_actionEnd = false;
		/// <summary>
		/// Projectiles launched but not yet finished; missleFinished is true when this is zero.
		/// </summary>
		private int m_missleCount = 0;
		/// <summary>
		/// Set by Uninitialize and cleared by Initialize; marks a state that is not in use.
		/// </summary>
		private bool m_spare = false;
		public float startTime
		{
			get {return m_startTime;}
		}
		
		public float period
		{
			get {return m_period;}
		}
		
		public Skill skill
		{
			get { return m_skill; }
		}
		
		protected float runtime
		{
			get {return m_runtime;}
			set {m_runtime = value;}
		}
		
		public Character owner
		{
			get {
				// Cached from the skill on first read and cleared on release, so a reused state
				// picks up its new skill's owner.
				if(m_owner == null)
				{
					if(skill != null)
					{
						m_owner = skill.owner;
					}
				}
				return m_owner;
			}
		}
		
		public SkillProtoClient skillDef
		{
			get {
				if(m_skillDef == null)
				{
					if(skill != null)
					{
						m_skillDef = skill.skillDef;
					}
				}
			return m_skillDef;}
		}
		
		public bool isSpare
		{
			get { return m_spare; }
		}
		
		public bool missleFinished
		{
			get { return m_missleCount == 0; }
		}
		
		public bool actionEnd
		{
			get { return m_actionEnd; }
		}
		
		/// <summary>
		/// Calls the virtual Initialize, so a subclass override runs during construction, before
		/// the subclass constructor body.
		/// </summary>
		protected SkillState(Skill si) {
			Initialize( si );
		}
		
		public virtual void Initialize( Skill si ) {
			m_spare = false;
			m_skill = si;
		}
		
		/// <summary>
		/// Returns every field to the value a freshly built state has and flags the state spare.
		/// </summary>
		public virtual bool Uninitialize() {
			m_startTime = 0f;
			m_period = 1f;
			m_runtime = 0f;
			m_skill = null;
			m_owner = null;
			m_skillDef = null;
			m_missleCount = 0;
			m_actionEnd = false;
			m_spare = true;
			
			return true;
		}
		
		protected void PlayDyingEffect(Character target)
		{
			//播放鸣屏效果
			if(skillDef.m_baseData.BossAlert == 1)
			{
				if(target != null && target.IsLocalPlayer())
				{
					Camera cam = owner.scene.camera;
					if(cam != null)
					{
						DyingEffect de = cam.gameObject.GetComponent<DyingEffect>();
						if(de != null)
						{
							de.enabled = true;
						}
					}
				}
			}
		}
		
		protected void DisplayOffsetEffect()
		{
			//播放浮字
			if(skill.targetResult != null && skill.targetResult.targetCodeList != null && owner != null && owner.scene != null)
			{
				// For each listed target still alive, shows the first not-yet-shown floating text
				// cached for this skill and marks it, so each call reveals at most one per target.
				for( int i=0; i<skill.targetResult.targetCodeList.Count; ++i )
				{
					Character tagert = owner.scene.Find<Character>(skill.targetResult.targetCodeList[i]);
					//死亡后 不显示浮字
					if(tagert != null && !tagert.IsDead() && tagert.skillCache != null)
					{
						List<GS2U_AttackResultEx> list = tagert.skillCache.GetAttackResultExCache(skill.instId);
						if(list != null)
						{
							for( int j=0; j<list.Count; ++j )
							{
								GS2U_AttackResultEx each = list[j];
								if(each != null && each.offsetEffect != null && !each.offsetExcuted)
								{
									each.offsetExcuted = true;
									tagert.skillCache.DisplayOffsetEffect(each.offsetEffect);
									break;
								}
							}
						}
					}
				}
			}
		}
		
		// 初始化完成后被技能系统调用，技能系统使用数据,可在此设置时长
		public virtual void Initial() {
			
		}
		
		public virtual void SetPeriod(float f){
			m_period = f;
		}
		
		public virtual void OnEnable() {
			m_startTime = Time.time;
		}
		
		public virtual void OnTick(float dt) {
			m_runtime += dt;
		}
		
		public virtual void OnDisable() 
		{
			//显示浮字效果
			DisplayOffsetEffect();
			// Floating text first, then any damage segments that never played.
			PlayRemainDamage();
		}
		
		//播放剩余伤害
		protected void PlayRemainDamage()
		{
			if(owner == null || owner.skillCache == null)
			{
				return;
			}
			
			//如果没有配置飞弹 或则 飞弹被销毁 则 ReDamage
			if(string.IsNullOrEmpty(skillDef.m_baseData.SkillMissileSfx) || missleFinished)
			{
				List<GS2U_AttackResultEx> list = owner.skillCache.GetAttackResultExCache(skill.instId);
				if(list != null && list.Count > 0)
				{
					for( int i=0; i<list.Count; ++i )
					{
						GS2U_AttackResultEx each = list[i];
						if(each != null && each.result != null && each.result.m_damageHp != null)
						{
							for( int j=0; j<each.result.m_damageHp.Count; ++j )
							{
								// A segment is played here only when its play flag exists and is
								// false.
								if(each.result.m_resultPlay.Count > j && !each.result.m_resultPlay[j])
								{
									owner.OnHandleAttackResult(each, j);
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Only a created projectile raises the in-flight count; OnFinish lowers it again.
		/// </summary>
		public VFXMissile PlayMissile(SkillProtoClient skillDef, Character fromTagert, Character toTagert)
		{

			VFXMissile missile = CreateMissile(skillDef, fromTagert, toTagert);
			if(missile != null)
			{
				m_missleCount++;
			}
			return missile;
		}
		
		private VFXMissile CreateMissile(SkillProtoClient skillDef, Character fromTagert, Character toTagert)
		{
			VFXMissile missile = null;
			
			// Needs a configured projectile effect and both characters with transforms; otherwise
			// null is returned and nothing is counted.
			if(skillDef != null && !string.IsNullOrEmpty(skillDef.m_baseData.SkillMissileSfx) && fromTagert != null && toTagert != null && fromTagert.transform != null && toTagert.transform != null)
			{
				uint missileVFXId;
				missile = VFXHelper.PlayEntitySlotMissile<VFXMissile>(fromTagert, skillDef.m_baseData.SkillMissileSfx, skillDef.m_baseData.SkillMissileSfxSlot, out missileVFXId, false, 1f, skillDef.m_baseData.MissileSfxScal);
				if (missile != null)
				{
					bool success = false;
					if(m_skillDef != null)
					{
						// Flight settings come from the cached definition field, which the
						// skillDef getter fills when callers pass that property in.
						success = missile.SetVFXMissileInfo(m_skillDef.m_baseData.SkillBeAtkSlots, m_skillDef.m_baseData.SkillMissileSfxSlot, m_skillDef.m_baseData.SkillMissileSfxType, m_skillDef.m_baseData.SkillMissileSpeed, fromTagert.transBodyInfoCacheRoot, toTagert.transBodyInfoCacheRoot);
					}
					
					// On success the effect id is tracked with the skill's effect ids; on failure
					// the projectile is finished at once but still returned.
					if(success)
					{
						skill.m_vfxIds.Add(missileVFXId);
					}
					else if(missile != null)
					{
						missile.FinishMissile();
					}
				}
			}
			
			return missile;
		}
		
		public virtual void OnDestory(){
			m_skill = null;
			m_owner = null;
			m_skillDef = null;
		}
		
		public virtual bool IsFinish()
		{
			// A zero period finishes on the first check, since runtime starts at 0.
			return m_runtime >= period;
		}	
		
		public virtual float GetDurationTime(SkillState skillState)
		{
			// Falls back to 1 s when no skill is bound; otherwise it is the skill's animation time
			// for the given state.
			float del_time = 1f;
			if(skill != null)
			{
				del_time = skill.GetAnimationTime(skillState);
			}
			return del_time;
		}
		
		//技能开始(先会调用DoBegin开始旋转)
		public virtual void OnBegin()
		{
			
		}
		
		public virtual void OnCameraShake()
		{
			skill.PlayCast_CameraShake(skill.target);
		}
		
		public virtual void OnMissile(int index){}
		public virtual void OnHit(int index)
		{
			if(skill != null)
			{
				skill.SetIsAlreadyOnHitTrue();
			}
		}
		
		public virtual void OnMoveBegin()
		{
			
		}
		
		public virtual void OnMoveEnd()
		{
		}
		
		public void OnFinish()
		{
			// Lowers the in-flight count; missleFinished turns true when it reaches zero.
			m_missleCount--;
		}
		
		public virtual void OnEnd()
		{
			// MissleState's deferred release waits for this flag or for the owner's death.
			m_actionEnd = true;
		}
		
		public virtual void OnEndEx(){}
		
		public virtual void FinishState()
		{
			// Ends the phase at the next IsFinish check, because runtime is never below 0.
			m_period = 0f;
		}
		
		public virtual void OnTargetResultRecv()
		{
			
		}
		
		public virtual void OnReceivedEffect(Network.Messages.GS2U_AttackOffsetEffect effect)
		{
			
		}
		
		//服务器推送伤害时调用
		public virtual void OnNumericalResultRecv(int index)
		{
			
		}
		
		//服务器推送Buff时调用
		public virtual void OnNumericalEffectRecv(int index)
		{
			
		}
	}
}
