/*
 * Runs the cast phase. It plays the prepare animation, sound and effect, shows a warning field
 * and, for the local player, a progress bar. Its length starts at the default cast time and is
 * replaced once the server's target result arrives, extended by the time spent waiting so the full
 * cast still plays. The local player can cancel through the controller blackboard's break flag.
 * Disabling removes the bar, the warning field, the prepare effect and any matching Prepare
 * transition in the owner's state machine.
 */
using PelnoTra;
using UnityEngine;
using PelroTo.VFX;
using WarningField;
using Common;

namespace PelnoTra
{
	public class Spell : SkillState
	{
        protected uint m_spellVfxId = 0;
        protected bool m_waitEnd = false;
        protected bool m_isShowProgressBar = false;
        /// <summary>
        /// Cast length in seconds; replaced from the server target result and also returned as this
        /// state's duration.
        /// </summary>
        protected float m_durationTime = 1f;
		/// <summary>
		/// Starts at 0.1 s and grows each tick until the target result arrives; it is added to the
		/// period so waiting does not shorten the cast.
		/// </summary>
		protected float m_waitTime = 0.1f;
		/// <summary>
		/// Lets the first local tick clear a stale break flag, so an earlier request cannot cancel
		/// this cast.
		/// </summary>
		protected bool m_isFirstTick = true;

		public Spell(Skill si) : base(si) {
		}
		
		// 初始化,由对象池创建调用
		public override void Initialize( Skill si ) {
			base.Initialize( si );
		}
		
		// 销毁,调用后对象回池
		public override bool Uninitialize() {
			bool ret = base.Uninitialize();
			m_spellVfxId = 0;
			m_durationTime = 1f;
			m_waitTime = 0.1f;
			m_waitEnd = false;
            m_isShowProgressBar = false;
            m_isFirstTick = true;
			
			return ret;
		}
		
		// 初始化完成后被技能系统调用，技能系统使用数据,可在此设置时长
		public override void Initial() {	
			SetPeriod(GetDurationTime(this));
			m_waitTime = 0.1f;//delay 0.1秒
			m_waitEnd = false;
		}
		
		//获取每个状态的执行时间
		public override float GetDurationTime(SkillState skillstate)
		{
			return m_durationTime;
		}
		
		// 当状态开始执行
		public override void OnEnable() {
			// Remote casters apply the target result right away.
			if(owner != null && !owner.IsLocal())
			{
				OnTargetResultRecv();
			}
			base.OnEnable();
			//播放动作
			m_isShowProgressBar = IsShowProgressBar();

			if(m_isShowProgressBar)
			{
				// Only the local player's own cast shows a bar.
				Singleton<SinglePanelMgr>.Instance.ProgressBarPanel.SetInfo(skill.skillDef.m_baseData.SkillName, GetDurationTime(this), true);
			}
			float speedScale = skill.PlayAnimationWithCustomSpeedScale(this, skill.skillDef.m_baseData.SkillPrepareAction, WrapMode.PingPong, 0f);
			skill.PlayPrepareSound( speedScale );
			//播放前摇VFX
			if(!string.IsNullOrEmpty(skill.skillDef.m_baseData.SkillPrepareSfx))
			{ 
				VFXHelper.PlayEntitySlotVFX(owner, skillDef.m_baseData.SkillPrepareSfx, skillDef.m_baseData.SkillPrepareSfxSlots, out m_spellVfxId, true, null, 1f, skillDef.m_baseData.PrepareSfxScal);
				skill.m_vfxIds.Add(m_spellVfxId);
			}
			
			Singleton<WarningFiledManager>.Instance.AddFiled(owner, skill.skillDef, m_durationTime);
		}
		
		private bool IsShowProgressBar()
		{
			if(owner != null && owner.scene != null)
			{
			    LocalPlayer sp = owner.scene.GetLocalPlayer();
			    if(sp != null)
			    {
			    	return skill.owner.code == sp.code;
			    }
			}
		    return false;
		}
	
		// 每帧驱动
		public override void OnTick(float dt) {
			base.OnTick(dt);
			if(!m_waitEnd)
			{
				m_waitTime += dt;
			}
		    if(owner != null && owner.IsLocalPlayer() && owner.actionCmdController != null)
		    {
		    	PlayerController controller = owner.actionCmdController as PlayerController;
		    	if(controller != null && controller.blackboard != null)
		    	{
		    		PelnoTra.PlayerBT.Blackboard b = controller.blackboard;
		    		if(m_isFirstTick)
		    		{
		    			b.Write_BreakSkillFlag(false);
		    			m_isFirstTick = false;
		    		}
		    		if(b.breakSkillFlag)
		    		{
		    			// A break request deletes the skill, ends the phase by zeroing its period
		    			// and clears the flag.
		    			skill.MarkToDelete();
		    			FinishState();
		    			b.Write_BreakSkillFlag(false);
		    		}
		    	}
		    }
		}
	
		// 当状态结束时
		public override void OnDisable()
		{
			Singleton<WarningFiledManager>.Instance.RemoveFiled(owner);
            if(m_isShowProgressBar)
            {
                Singleton<SinglePanelMgr>.Instance.ProgressBarPanel.Close();
                m_isShowProgressBar = false;
            }
			if(m_spellVfxId != 0 && skill.owner != null && skill.owner.vfxPlayer != null)
			{			
				skill.owner.vfxPlayer.Stop(m_spellVfxId);
				m_spellVfxId = 0;
			}

			if(owner != null && owner.fsm != null)
			{
				Prepare prepare = owner.fsm.GetCurrentState() as Prepare;
				// Finishes the owner's Prepare transition only if it is a skill prepare for this
				// skill instance.
				if(prepare != null && prepare.type == FSMPrepareType.USESKILL && prepare.skillInstanceId == skill.instId)
				{
					prepare.FinishTransition();
				}
			}
		}
	
		// 状态是否结束
		public override bool IsFinish()
		{
			return base.IsFinish();
		}
		
		// t_result 收到服务器的预言
		public override void OnTargetResultRecv()
		{
			// Server time is in milliseconds: 1500 becomes 1.5 s.
			m_durationTime = skill.targetResult.time/1000f;
	        if(m_durationTime > 0f && m_isShowProgressBar)
	        {
	            Singleton<SinglePanelMgr>.Instance.ProgressBarPanel.ChangeTime(m_durationTime, true);
	        }

			if(skill.hasTResult)
			{
				m_waitEnd = true;
				// Example: a result after 0.2 s leaves m_waitTime at 0.3, so the period is 1.8 s
				// and 1.6 s of cast remain. The state machine period also adds this state's
				// animation time through the base lookup.
				SetPeriod(m_durationTime + m_waitTime);
				skill.ResetCurrFsmPeriod(m_durationTime + m_waitTime + base.GetDurationTime(this));
			}
		}
	}
}
