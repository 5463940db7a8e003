/*
 * Base for timed progress-bar actions. OnEnable resets the timer, then calls SetParmas,
 * SetMaxReadTime and SetReadBarStr in that order, so subclasses can read command data before
 * deriving the duration and text. It then opens the shared progress bar and loops the battleready
 * clip. OnUpdate only adds elapsed time to m_readTime; subclasses compare it to m_maxReadTime to
 * leave the state, and OnExit closes the bar.
 */
using UnityEngine;
using PelroTo;
using Database;
using Common;
using Locale;

namespace PelnoTra
{
	public class ReadBar : TransitionState
	{
		protected float m_readTime;
        protected ulong m_code;
		
		protected string m_readBarStr = "";
		/// <summary>
		/// Used as the duration when a subclass leaves SetMaxReadTime empty.
		/// </summary>
		protected float m_maxReadTime = 3f;
		
		public ReadBar(EntityState id, EntityState dest) : base(id, dest) {
			m_readBarStr = TextManager.GetText_S(TextDef.task_goodsUsing);
		}

        //读取参数
        protected virtual void SetParmas()
        {
            using (var reader = m_cmd.CreateReader())
            {
                if (reader != null)
                {
                    m_code = reader.Read<ulong>();
                }
            }
        }

        //设置读条时间
		protected virtual void SetMaxReadTime()
        {
        }

        //显示文字
		protected virtual void SetReadBarStr()
		{			
		}
		
		protected override bool OnEnable()
        {
            m_code = 0;
            m_readTime = 0;
            SetParmas();
            SetMaxReadTime();
            SetReadBarStr();
            ProgressBarPanel bar = Singleton<SinglePanelMgr>.Instance.ProgressBarPanel;
			bar.SetInfo(m_readBarStr, m_maxReadTime, true, null);
            // The panel gets the same target code that was read from the command.
            bar.m_code = m_code;
            m_host.Play("battleready", WrapMode.Loop, true, 0.2f);
            return true;
        }
		
		protected override bool OnUpdate(float dt)
        {
            m_readTime += dt;
            return true;
        }
				
		protected override void OnDestroy()
		{
			m_cmd = null;
		}
		
		protected override void OnExit()
		{
			ProgressBarPanel bar = Singleton<SinglePanelMgr>.Instance.TryGetProgressBarPanel();
            if (bar != null)
            {
                bar.Close();
            }
            base.OnExit();
		}
	}
}
