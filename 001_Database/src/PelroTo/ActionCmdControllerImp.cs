using System;
using Common.Collections.Generic;

namespace PelroTo
{
    /// <summary>
    /// The queue under an ActionCmdController: action instances run from the head, one at a time;
    /// the head is translated into the controller's control command every frame.
    /// </summary>
    public class ActionCmdControllerImp
    {
        private Queue<ActionCmdInstance> m_queue = new Queue<ActionCmdInstance>();
        private IActionCmdTranslator m_translator;
        private CtrCmd m_cmd;
        private bool m_cmdFromAction = false;

        public ActionCmdControllerImp(IActionCmdTranslator translator, CtrCmd cmd)
        {
            m_translator = translator;
            m_cmd = cmd;
        }

        public int Count
        {
            get { return m_queue.Count; }
        }

        public void Enqueue(ActionCmdInstance inst)
        {
            m_queue.Enqueue(inst);
        }

        public int GetCmdNum()
        {
            return m_queue.Count;
        }

        public ActionCmdInstance GetCurrent()
        {
            return m_queue.Count > 0 ? m_queue.Begin().Value : null;
        }

        public ActionCmdInstance GetLast()
        {
            return m_queue.Count > 0 ? m_queue.Last : null;
        }

        public Queue<ActionCmdInstance>.Reversed_Iterator GetLastNode()
        {
            return m_queue.RBegin();
        }

        public bool IsExecutingTheLastAction()
        {
            return m_queue.Count == 1;
        }

        /// <summary>
        /// Whether the action after the current one passes the test.
        /// </summary>
        public bool NextIs(Predicate<ActionCmdId> test)
        {
            Queue<ActionCmdInstance>.Iterator it = m_queue.Begin();
            if (!it)
                return false;
            it.Next();
            return it && test(it.Value.m_cmd.GetId());
        }

        #region registers of the current action
        public T GetRegs<T>(int index, T defaultValue)
        {
            ActionCmdInstance cur = GetCurrent();
            return cur == null ? defaultValue : cur.GetRegs(index, defaultValue);
        }

        public void SetRegs<T>(int index, T value)
        {
            ActionCmdInstance cur = GetCurrent();
            if (cur != null)
                cur.SetRegs(index, value);
        }
        #endregion

        /// <summary>
        /// Drops the finished, timed-out and killed actions at the head.
        /// </summary>
        public void TrimHead()
        {
            while (m_queue.Count > 0 && m_queue.Begin().Value.isOver)
                Release(m_queue.Dequeue());
        }

        /// <summary>
        /// Starts the head action when it is new.
        /// </summary>
        public void Execute()
        {
            TrimHead();
            ActionCmdInstance cur = GetCurrent();
            if (cur != null && cur.state == ActionCmdState.New) {
                cur.state = ActionCmdState.Running;
                cur.ResetTimer();
                if (m_translator != null)
                    m_translator.ActionCmd_StateChange(cur.m_cmd, ActionCmdState.Running);
            }
        }

        /// <summary>
        /// One frame: the head action runs for deltaTime and is translated into the control
        /// command; an action that is done (or asks to continue) gives way to the next one in the
        /// same frame. With nothing left to run, the command an action wrote is cleared once.
        /// </summary>
        public void Update(float deltaTime)
        {
            int guard = m_queue.Count + 1;
            while (guard-- > 0) {
                Execute();
                ActionCmdInstance cur = GetCurrent();
                if (cur == null) {
                    if (m_cmdFromAction) {
                        m_cmd.Clear();
                        m_cmdFromAction = false;
                    }
                    return;
                }

                bool overTime;
                bool timeOut = cur.Tick(deltaTime, out overTime);
                deltaTime = 0f;
                if (overTime && m_translator != null)
                    m_translator.ActionCmd_StateChange(cur.m_cmd, ActionCmdState.TimeOver);
                if (timeOut) {
                    if (m_translator != null)
                        m_translator.ActionCmd_StateChange(cur.m_cmd, ActionCmdState.TimeOver);
                    continue;
                }

                m_cmd.Clear();
                m_cmd.action = cur;
                m_cmdFromAction = true;
                bool finished = m_translator == null || m_translator.ActionCmd_Translate(cur.m_cmd, m_cmd);
                // NoAction, the idle command queued ahead of a command's actions, asks for the idle state and is done.
                if (cur.m_cmd.GetId() == ActionCmdId.NoAction) { m_cmd.SetId(ActionCmdId.NoAction); finished = true; }
                if (finished && !cur.isOver) {
                    cur.Finish();
                    if (m_translator != null)
                        m_translator.ActionCmd_StateChange(cur.m_cmd, ActionCmdState.Finished);
                }
                if (!cur.isContinue || m_queue.Count <= 1)
                    return;
                cur.Finish();
            }
        }

        public void Kill(ActionCmdInstance inst)
        {
            if (inst.isOver)
                return;
            inst.Kill();
            if (m_translator != null)
                m_translator.ActionCmd_StateChange(inst.m_cmd, ActionCmdState.Killed);
        }

        /// <summary>
        /// Removes every action the test picks, keeping the others in order.
        /// </summary>
        public void Discard(Predicate<ActionCmdInstance> test)
        {
            int count = m_queue.Count;
            for (int i = 0; i < count; ++i) {
                ActionCmdInstance inst = m_queue.Dequeue();
                if (test(inst))
                    Release(inst);
                else
                    m_queue.Enqueue(inst);
            }
        }

        /// <summary>
        /// Drops the actions not yet started.
        /// </summary>
        public void ClearPending()
        {
            Discard(delegate(ActionCmdInstance inst) { return inst.state == ActionCmdState.New; });
        }

        public void Clear()
        {
            while (m_queue.Count > 0)
                Release(m_queue.Dequeue());
            m_cmd.Clear();
            m_cmdFromAction = false;
        }

        private void Release(ActionCmdInstance inst)
        {
            if (inst.m_cmd != null)
                inst.m_cmd.Destroy();
        }
    }
}
