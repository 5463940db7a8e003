/*
 * Action controller that sends queued and passive commands through an ActionCmdQueue first. Each
 * Update calls Process, which lets the queue push commands into the base implementation, clears
 * the queue's input, and executes the implementation if it holds commands; base Update runs
 * afterwards. QueueActionImmediately bypasses the queue.
 */
namespace PelnoTra
{
    public class QActionCmdController : PelroTo.ActionCmdController
    {
        protected Character m_host;
        protected ActionCmdQueue m_handler;

        public Character host
        {
            get { return m_host; }
        }

        public QActionCmdController(Character host)
        {
            m_host = host;
            m_handler = new ActionCmdQueue(host);
        }

        /// <summary>
        /// Trims the implementation's head first, then also counts commands still waiting in the
        /// queue as executing.
        /// </summary>
        public override bool IsActionExecuting()
        {
            m_imp.TrimHead();
            return base.IsActionExecuting() || m_handler.Count > 0;
        }

        public override int GetActionNum()
        {
            // Total of the implementation's commands plus those still waiting in the queue.
            return m_imp.GetCmdNum() + m_handler.Count;
        }

        public override bool QueuePassiveAction(PelroTo.ActionCmd act)
        {
            m_handler.QueuePassiveAction(act);
            return true;
        }

        public bool QueueActionImmediately(PelroTo.ActionCmd act)
        {
            return base.QueueAction(act);
        }

        public override bool QueueAction(PelroTo.ActionCmd act)
        {
            m_handler.QueueAction(act);
            return true;
        }

        protected virtual void OnProcess(float dt)
        {
            m_handler.Process(this, dt);
        }

        public override bool StopAction()
        {
            return base.StopAction();
        }

        /// <summary>
        /// Clears both the base commands and the queue's input.
        /// </summary>
        public void Clear()
        {
            base.Clear();
            m_handler.ClearInput();
        }

        public void Process(float dt)
        {
            // When imp is null nothing runs, including the input clear.
            if (imp != null)
            {
                OnProcess(dt);
                // Input is cleared right after the queue has processed it for this pass.
                m_handler.ClearInput();
                if (imp.Count > 0)
                {
                    imp.Execute();
                }
            }
        }

        public override bool Update(float deltaTime)
        {
            Process(deltaTime);
            return base.Update(deltaTime);
        }
    }
}
