/*
 * A timed collect action on a usable world object, built on ReadBar. The command supplies the
 * object's code and config id, and SetMaxReadTime and SetReadBarStr take the duration and text
 * from the Cfgobject entry. When m_readTime reaches the duration, CheckTransImp sends the use
 * request, may switch the object's animation, and returns Idle.
 */
using UnityEngine;
using PelroTo;
using Database;
using Common;
using PelnoTra;
using Locale;

namespace PelnoTra
{
	public class UseableObj : ReadBar
	{
		private const int timeRatio = 1000;
        private Cfgobject m_objInfo;
        private int _id = 0;

		public UseableObj() : base(EntityState.UseableObj, EntityState._Begin)
		{
            m_readBarStr = TextManager.GetText_S(TextDef.task_collecting);
		}
		
		protected override bool OnEnable()
		{
            // _id is cleared before base.OnEnable, which calls SetParmas, so a command without a
            // reader leaves it at 0.
            m_code = 0;
            _id = 0;
            base.OnEnable();
			return true;
		}

        protected override void SetParmas()
        {
            using (var reader = m_cmd.CreateReader())
            {
                if (reader != null)
                {
                    m_code = reader.Read<ulong>();
                    _id = reader.Read<int>();
                }
            }
        }

        protected override void SetMaxReadTime() 
        {
            Cfgobject obj = Cfgobject.Get(_id);
            // When no entry exists, m_maxReadTime and m_objInfo keep their previous values.
            if (obj != null)
            {
                m_objInfo = obj;
                // collect_time is in milliseconds; 2500 / 1000f gives 2.5 seconds because the
                // division is done in floating point, so the fractional part is kept.
                m_maxReadTime = obj.collect_time / (float)timeRatio;
            }
        }
        protected override void SetReadBarStr()
        {
            if (m_objInfo != null)
            {
                m_readBarStr = m_objInfo.collect_string;
            }
        }
		
		protected override uint CheckTransImp(float _dt)
		{
			if(m_readTime >= m_maxReadTime)
			{
				// m_cmd is null after OnDestroy; in that case no request is sent, but the state
				// still returns Idle.
				if(m_cmd != null)
				{
					TaskManager.GetInstance().RequestUseableObj(m_code);
                    ChangeModelIfRefreshTimeIsZero(_id,m_code);
				}
				return (uint)EntityState.Idle;
			}
			
			return (uint)EntityState.UseableObj;
		}

        private void ChangeModelIfRefreshTimeIsZero(int id, ulong code)
        {
            Cfgobject obj = Cfgobject.Get(id);
            // Only objects with a freshCD of 0 and a non-empty animation2 are switched to
            // animation status 2.
            if (obj != null && obj.freshCD == 0)
            {
                UseableObject useObject = m_host.scene.entities.Find(code) as UseableObject;
                if (useObject != null)
                {
                    if (!string.IsNullOrEmpty(obj.animation2))
                    {
                        useObject.SetAnimStatus(2);
                    }
                }
            }
        }
	}
}
