/*
 * Connects a generic state machine to a host Object. Each ObjectState forwards entering,
 * refreshing and leaving to the host's virtual hooks, passing its state id and the stored
 * argument. ObjectFSM.TryTransTo asks the current state and then the host whether the move is
 * allowed. A request for the state that is already active becomes a refresh instead of a
 * transition.
 */
using System;

namespace PelroTo
{
    public class Object : Entity
    {
        public virtual void OnEnterState(uint id, object arg)
        {
        }

        public virtual void OnRefreshState(uint id, object arg)
        {
        }

        public virtual void OnExitState(uint id, object arg)
        {
        }
    };

    public class ObjectState : EntityFState
    {
        private Object m_host;
        /// <summary>
        /// Argument handed to the host hooks; it is set on enter or refresh and cleared after exit.
        /// </summary>
        private object m_arg;

        public ObjectState(uint id)
            : base(id)
        {
        }

        protected override bool OnInit(object param)
        {
            base.OnInit(param);
            m_host = param as Object;
            // Init fails when the parameter is not an Object, which leaves m_host null.
            if (m_host == null)
            {
                return false;
            }

            return true;
        }

        protected internal virtual void OnRefresh(object arg)
        {
            m_arg = arg;
            OnRefresh();
        }

        protected override bool OnEnter()
        {
            m_arg = GetParent().GetEnterParam();
            return OnEnable();
        }

        protected override void OnExit()
        {
            OnDisable();
            // Cleared only after OnDisable, so the exit hook still receives the entry argument.
            m_arg = null;
        }

        protected override bool OnEnable()
        {
            m_host.OnEnterState(m_id, m_arg);
            return true;
        }

        protected override void OnDisable()
        {
            m_host.OnExitState(m_id, m_arg);
        }

        protected override void OnRefresh()
        {
            m_host.OnRefreshState(m_id, m_arg);
        }
    }

    public class ObjectFSM : EntityFSM
    {
        public ObjectFSM(Object host)
            : base(host)
        {
        }

        public ObjectState GetCurrentState()
        {
            return m_currentState as ObjectState;
        }

        public override bool TryTransTo(uint id, object arg = null)
        {
            ObjectState curState = GetCurrentState();
            // 当前状态是否允许切换
            if (!curState.IsTransAble(id))
            {
                return false;
            }

            // 目标状态是否可进入
            if (m_host.IsTransAble(curState.GetId(), id))
            {
                // 刷新
                if (id == curState.GetId())
                {
                    // Same id: the state stays active and only the refresh hook runs, with the new
                    // argument.
                    curState.OnRefresh(arg);
                    return true;
                }

                return TransTo(id, arg);
            }

            return false;
        }
    }
}
