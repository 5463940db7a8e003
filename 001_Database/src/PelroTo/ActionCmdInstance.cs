using System.Collections.Generic;

namespace PelroTo
{
    /// <summary>
    /// 一条执行中的行为指令：the command, its state, how long it has run and the registers its
    /// translator keeps between frames.
    /// </summary>
    public class ActionCmdInstance
    {
        /// <summary>
        /// The states callers test by name.
        /// </summary>
        public static class State
        {
            public const ActionCmdState Done = ActionCmdState.Finished;
        }

        public ActionCmd m_cmd;
        private ActionCmdState m_state = ActionCmdState.New;
        private float m_timer = 0f;
        private bool m_overTimeNotified = false;
        private bool m_continue = false;
        private Dictionary<int, object> m_regs = new Dictionary<int, object>();

        public static ActionCmdInstance New(ActionCmd cmd)
        {
            ActionCmdInstance inst = new ActionCmdInstance();
            inst.m_cmd = cmd;
            return inst;
        }

        public ActionCmdState state
        {
            get { return m_state; }
            set { m_state = value; }
        }

        public float timer
        {
            get { return m_timer; }
        }

        /// <summary>
        /// Finished, timed out or killed: the controller drops it.
        /// </summary>
        public bool isOver
        {
            get { return m_state == ActionCmdState.Finished || m_state == ActionCmdState.TimeOver || m_state == ActionCmdState.Killed; }
        }

        /// <summary>
        /// The step is done: the next queued action may start this very frame.
        /// </summary>
        public bool isContinue
        {
            get { return m_continue; }
        }

        public void Continue()
        {
            m_continue = true;
        }

        public void Finish()
        {
            if (!isOver)
                m_state = ActionCmdState.Finished;
        }

        public void Kill()
        {
            if (!isOver)
                m_state = ActionCmdState.Killed;
        }

        public void ResetTimer()
        {
            m_timer = 0f;
            m_overTimeNotified = false;
        }

        /// <summary>
        /// Advances the timer: gives TimeOver once the command's period has run out, and tells
        /// through overTimeReached when m_overTime is first passed.
        /// </summary>
        public bool Tick(float deltaTime, out bool overTimeReached)
        {
            m_timer += deltaTime;
            overTimeReached = false;
            if (m_cmd.m_overTime > 0f && !m_overTimeNotified && m_timer >= m_cmd.m_overTime) {
                m_overTimeNotified = true;
                overTimeReached = true;
            }
            if (m_cmd.m_period > 0f && m_timer >= m_cmd.m_period) {
                m_state = ActionCmdState.TimeOver;
                return true;
            }
            return false;
        }

        #region registers
        public void ClearRegs()
        {
            m_regs.Clear();
        }

        public bool TryGetRegs<T>(int index, out T value)
        {
            object v;
            if (m_regs.TryGetValue(index, out v) && v is T) {
                value = (T)v;
                return true;
            }
            value = default(T);
            return false;
        }

        public T GetRegs<T>(int index, T defaultValue)
        {
            T value;
            return TryGetRegs(index, out value) ? value : defaultValue;
        }

        public void SetRegs<T>(int index, T value)
        {
            m_regs[index] = value;
        }
        #endregion
    }
}
