using System;
using Common;

namespace PelroTo
{
    /// <summary>
    /// 行为指令：an id (ActionCmdId), its arguments and how long it may run. m_period is the total
    /// time it may run (0: until it is finished); m_overTime is when the outer logic is told it
    /// timed out (0: never).
    /// </summary>
    public class ActionCmd
    {
        public int m_id;
        public float m_period;
        public float m_overTime;

        // Runs once, when the state the command maps to takes it.
        public Action<ActionCmdInstance> onStart;
        // Runs when the command is done with, to give back what its user data holds.
        public Action<ActionCmd> onDestory;

        private byte[] m_data;
        private object m_userData;

        public static ActionCmd New()
        {
            ActionCmd cmd = SimplePool<ActionCmd>.sharedInstance.Allocate();
            cmd.Reset();
            return cmd;
        }

        public void Reset()
        {
            m_id = (int)ActionCmdId.UnDefine;
            m_period = 0f;
            m_overTime = 0f;
            onStart = null;
            onDestory = null;
            m_data = null;
            m_userData = null;
        }

        public ActionCmdId GetId()
        {
            return (ActionCmdId)m_id;
        }

        public void SetId(ActionCmdId id)
        {
            m_id = (int)id;
        }

        public object GetUserData()
        {
            return m_userData;
        }

        public void SetUserData(object data)
        {
            m_userData = data;
        }

        /// <summary>
        /// null when nothing was written.
        /// </summary>
        public DataReader CreateReader()
        {
            return m_data == null ? null : new DataReader(m_data);
        }

        /// <summary>
        /// The arguments written replace the old ones when the writer is disposed.
        /// </summary>
        public DataWriter CreateWriter()
        {
            return new DataWriter(delegate(byte[] data) { m_data = data; });
        }

        public void Destroy()
        {
            Action<ActionCmd> destroy = onDestory;
            onDestory = null;
            if (destroy != null)
                destroy(this);
        }
    }
}
