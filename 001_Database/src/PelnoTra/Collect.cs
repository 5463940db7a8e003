/*
 * Drives a timed collection read bar. The command names the object and the config gives its
 * duration and label. CheckTransImp asks the task system for the object partway through and
 * returns to Idle shortly after the bar fills.
 */
using Network.Messages;

namespace PelnoTra
{
    public class Collect : ReadBar
    {
        const int timeRatio = 1000;

        public Collect() : base(PelroTo.EntityState.Collect, PelroTo.EntityState._Begin)
        {
            m_readBarStr = Locale.TextManager.GetText_S(Locale.TextDef.task_collecting);
        }

        private Database.Cfgobject m_objInfo;
        private int _id = 0;
        private bool sendMsg = false;

        protected override bool OnEnable()
        {
            m_code = 0;
            _id = 0;
            sendMsg = false;
            base.OnEnable();
            return true;
        }

        protected override void SetParmas()
        {
            // Reads the object's code first, then its config id.
            using (PelroTo.DataReader r = m_cmd.CreateReader())
            {
                if (r != null)
                {
                    m_code = r.Read<ulong>();
                    _id = r.Read<int>();
                }
            }
        }

        protected override void SetMaxReadTime()
        {
            Database.Cfgobject taskObj = Database.Cfgobject.Get(_id);
            if (taskObj != null)
            {
                m_objInfo = taskObj;
                // collect_time is in milliseconds, so 2500 gives a 2.5 s bar. If no config entry
                // exists, the previous maximum is kept.
                m_maxReadTime = taskObj.collect_time / (float)timeRatio;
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
            // Leaves 0.4 s after the bar fills and, when a command exists, flags the blackboard as
            // waiting for an answer.
            if (m_readTime > m_maxReadTime + 0.4f)
            {
                if (m_cmd != null)
                {
                    PelnoTra.PlayerBT.Blackboard blackboard = ((PlayerController)m_host.actionCmdController).blackboard;
                    blackboard.IsWaitForAnswer = true;
                    if (!blackboard.IsAutoMiss)
                    {
                        blackboard.IsHandlingMissObj = false;
                    }
                }
                return (uint)PelroTo.EntityState.Idle;
            }
            else if (m_readTime >= (m_maxReadTime * 0.8f))
            {
                // From 80% of the bar on, the request is sent once, guarded by sendMsg: with a 2.5
                // s bar it goes out at 2.0 s and the state ends after 2.9 s. Types 4 and 8 set the
                // flag without sending.
                if (sendMsg == false && m_cmd != null && m_objInfo != null)
                {
                    if (m_objInfo.type != 4 && m_objInfo.type != 8)
                    {
                        TaskManager.GetInstance().RequestCollectionObj(m_code);
                    }
                    sendMsg = true;
                }

                return (uint)(PelroTo.EntityState.Collect);
            }
            return (uint)PelroTo.EntityState.Collect;
        }

    }
}
