namespace PelnoTra.PFSM
{
    /// <summary>
    /// 并行状态基类：one of the states a PFSM holds side by side. Init takes the parameter of the
    /// transition; a state entered updates every frame until it exits.
    /// </summary>
    public class StateBase
    {
        protected uint m_id;
        protected object m_param;
        private bool m_entered = false;

        public StateBase(uint id)
        {
            m_id = id;
        }

        public uint GetId()
        {
            return m_id;
        }

        /// <summary>
        /// 所属的PFSM
        /// </summary>
        public PFSM HostPFSM { get; set; }

        /// <summary>
        /// 宿主
        /// </summary>
        public Character Host
        {
            get { return HostPFSM == null ? null : HostPFSM.Host; }
        }

        public bool Init(object param)
        {
            m_param = param;
            return OnInit(param);
        }

        public bool Enter()
        {
            if (m_entered)
                return false;
            m_entered = true;
            return OnEnter();
        }

        public void Exit()
        {
            if (!m_entered)
                return;
            m_entered = false;
            OnExit();
        }

        public void Destroy()
        {
            OnDestroy();
            HostPFSM = null;
        }

        public bool Update(float _dt)
        {
            if (!m_entered)
                return false;
            return OnUpdate(_dt);
        }

        /// <summary>
        /// Whether the state may be entered now.
        /// </summary>
        public virtual bool TransAble()
        {
            return true;
        }

        /// <summary>
        /// Ends the state from inside: the PFSM exits and drops it.
        /// </summary>
        protected void Leave()
        {
            if (HostPFSM != null)
                HostPFSM.DeleteState(m_id);
        }

        #region virtual
        protected virtual bool OnInit(object param)
        {
            return true;
        }

        protected virtual bool OnEnter()
        {
            return true;
        }

        protected virtual void OnExit()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual bool OnUpdate(float _dt)
        {
            return true;
        }
        #endregion
    }
}
