using System;

namespace PelroTo
{
    /// <summary>
    /// 行为指令控制器：queues an entity's action commands and runs them one after another as
    /// frames pass; GetCmd gives what the running one asks of the action FSM this frame.
    /// </summary>
    public class ActionCmdController
    {
        protected CtrCmd m_cmd = new CtrCmd();
        protected IActionCmdTranslator m_translator;
        protected ActionCmdControllerImp m_imp;

        public ActionCmdController()
        {
            m_cmd.isPooled = false;
            m_imp = new ActionCmdControllerImp(null, m_cmd);
        }

        public ActionCmdControllerImp imp
        {
            get { return m_imp; }
        }

        public void SetActionCmdTranslator(IActionCmdTranslator translator)
        {
            m_translator = translator;
            m_imp = new ActionCmdControllerImp(translator, m_cmd);
        }

        public virtual void Initialize()
        {
            m_cmd.Clear();
        }

        public virtual void Uninitialize()
        {
            m_imp.Clear();
            m_translator = null;
        }

        public CtrCmd GetCmd()
        {
            return m_cmd;
        }

        public virtual bool QueueAction(ActionCmd act)
        {
            if (act == null)
                return false;
            m_imp.Enqueue(ActionCmdInstance.New(act));
            return true;
        }

        public virtual bool QueuePassiveAction(ActionCmd act)
        {
            return QueueAction(act);
        }

        /// <summary>
        /// Kills the running action; the ones queued behind it stay.
        /// </summary>
        public virtual bool StopAction()
        {
            ActionCmdInstance cur = m_imp.GetCurrent();
            if (cur == null || cur.state != ActionCmdState.Running)
                return false;
            m_imp.Kill(cur);
            m_imp.TrimHead();
            return true;
        }

        public virtual bool IsActionExecuting()
        {
            m_imp.TrimHead();
            return m_imp.Count > 0;
        }

        public virtual int GetActionNum()
        {
            return m_imp.GetCmdNum();
        }

        /// <summary>
        /// Drops the actions not started yet.
        /// </summary>
        public void Clear()
        {
            m_imp.ClearPending();
        }

        public void Discard(Predicate<ActionCmdInstance> test)
        {
            m_imp.Discard(test);
        }

        public virtual bool Update(float deltaTime)
        {
            m_imp.Update(deltaTime);
            return true;
        }
    }
}
