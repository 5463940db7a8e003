using System;
using Common;

namespace PelroTo
{
    /// <summary>
    /// 行为指令控制器：queues an entity's action commands and runs them one after another as
    /// frames pass; GetCmd gives what the running one asks of the action FSM this frame.
    /// </summary>
    public class ActionCmdController
    {
        public const int PreloadCount = 16;

        protected CtrCmd m_cmd = new CtrCmd();
        protected IActionCmdTranslator m_translator;
        protected ActionCmdControllerImp m_imp;

        public ActionCmdController()
        {
            m_cmd.isPooled = false;
            m_imp = new ActionCmdControllerImp(null, m_cmd);
        }

        /// <summary>
        /// Fills the command pools before the first scene, so the first actions make no garbage.
        /// </summary>
        public static void PreloadPools()
        {
            ActionCmd[] actions = new ActionCmd[PreloadCount];
            CtrCmd[] ctrs = new CtrCmd[PreloadCount];
            for (int i = 0; i < PreloadCount; ++i) {
                actions[i] = SimplePool<ActionCmd>.sharedInstance.Allocate();
                ctrs[i] = CtrCmd.CtrCmdPool.Allocate();
            }
            for (int i = 0; i < PreloadCount; ++i) {
                SimplePool<ActionCmd>.sharedInstance.Free(ref actions[i]);
                CtrCmd.CtrCmdPool.Free(ref ctrs[i]);
            }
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
