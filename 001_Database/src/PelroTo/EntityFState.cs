/*
 * Base classes for entity states. EntityFState takes the command its FSM passed on entry, fires
 * that command's start callback when the command targets this state, and frees pooled commands on
 * exit. Subclasses override OnEnable, OnDisable, OnRefresh and the animation event handlers.
 * TransitionState is a timed state that moves to a set destination once its timer runs out.
 */
using UnityEngine;
using Common;
using PelroTo.VFX;

namespace PelroTo
{
    public class EntityFState : FSMState<uint>, IAnimEventInterface
    {
        protected CtrCmd m_cmd;
        public Entity m_host;        

        public EntityFState(uint id)
            : base(id)
        {
        }

        public EntityFState(EntityState id)
            : base((uint)id)
        {
        }

        protected override bool OnEnter()
        {
            // The enter parameter is read from the parent FSM, so it is the arg given to the
            // transition that entered this state.
            m_cmd = GetParent().GetEnterParam() as CtrCmd;
            CheckCmdAction(m_cmd);
            // OnEnable decides whether entering succeeds.
            return OnEnable();
        }

        protected override void OnExit()
        {
            OnDisable();

            // Only pooled commands go back to CtrCmdPool. In every case the state drops its
            // reference.
            if (m_cmd != null && m_cmd.isPooled)
            {
                CtrCmd.CtrCmdPool.Free(ref m_cmd);
            }
            m_cmd = null;
        }

        protected virtual bool OnEnable()
        {
            return true;
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRefresh()
        {
        }
        
        /// <summary>
        /// EntityFSM.TryTransTo calls this when the target is the current state. The new command
        /// replaces m_cmd and may fire its start callback.
        /// </summary>
        protected internal virtual void OnRefresh(CtrCmd param)
        {
            m_cmd = param;
            CheckCmdAction(m_cmd);
            OnRefresh();
        }

        protected override bool OnInit(object param)
        {
            // The init parameter must be an Entity, or init fails.
            m_host = param as Entity;
            if (m_host == null)
            {
                return false;
            }

            return true;
        }
        
        #region  virtual function

        public virtual bool IsTransAble(uint dest)
        {
            return true;
        }

        #endregion
        #region IAnimEventInterface
        // Animation Event
        public virtual void OnAnimEvent_ActionBegin()
        {
        }

        public virtual void OnAnimEvent_ActionEnd()
        {
        }

        public virtual void OnAnimEvent_CameraShake()
        {
        }

        public virtual void OnAnimEvent_Hit(int index)
        {
        }

        public virtual void OnAnimEvent_Missile(int index)
        {
        }

		public virtual void OnAnimEvent_BladeBegin()
		{
		}

		public virtual void OnAnimEvent_BladeEnd()
		{
		}
		
        public virtual void OnAnimEvent_PlaySFX(string name)
        {
        }

        public virtual void OnAnimEvent_PlayVFX(string name, string slot)
        {
        }

        public virtual void OnAnimEvent_FootStep()
        {
        }

        public virtual void OnAnimEvent_SetComboState()
        {
        }

        public virtual void OnAnimEvent_MoveBegin()
        {
        }

        public virtual void OnAnimEvent_MoveEnd()
        {
        }

		public virtual void OnAnimEvent_Command(string cmd)
		{
		}

        public virtual void HandleAnimEvent()
        {
            
        }
        #endregion

        /// <summary>
        /// Fires the action's onStart when its command ID maps to this state's ID, then clears it
        /// so a later refresh or re-entry does not fire it again. Returns true when the IDs match.
        /// </summary>
        private bool CheckCmdAction(CtrCmd cmd)
        {
            if(cmd != null && cmd.action != null)
            {
                var actionCmd = cmd.action.m_cmd;
                if ((uint)ActionCmdIdToState.GetTargetState((ActionCmdId)actionCmd.m_id) == this.GetId())
                {
                    if(actionCmd.onStart != null)
                    {
                        actionCmd.onStart(cmd.action);
                        actionCmd.onStart = null;
                    }
                    return true;
                }
            }
            return false;
        }
    }

    public class TransitionState : EntityFState
    {
        private EntityState m_destState;
        protected float m_transTime;
        public TransitionState(EntityState id, EntityState dest)
            : base(id)
        {
            m_destState = dest;
        }

        public void SetDestState(EntityState destId)
        {
            m_destState = destId;
        }

        /// <summary>
        /// Returns 0 by default, so the destination is chosen on the first check.
        /// </summary>
        protected virtual float GetTransitionTime()
        {
            return 0f;
        }

        protected override bool OnEnter()
        {
            bool ret = base.OnEnter();
            if (ret)
            {
                m_transTime = GetTransitionTime();
            }

            return ret;
        }

        protected override void OnExit()
        {
            // Finishes and clears the command's action before base.OnExit, which may then free the
            // command.
            if(m_cmd != null && m_cmd.action != null)
            {
                m_cmd.action.Finish();
                m_cmd.Clear();
            }
            base.OnExit();
        }

        public virtual void FinishTransition()
        {
            // Zeroing the timer makes the next check return the destination. If the FSM is not in
            // the middle of an update, it is pumped with zero-time updates until no goal is
            // pending, so the switch happens now. During an update, the zeroed timer takes effect
            // at the next check.
            m_transTime = 0f;
            FSM<uint> fsm = GetParent();
            if(!fsm.IsUpdating())
            {
                do
                {
                    fsm.Update(0f);
                }
                while(fsm.GetGoalState() != null);
            }
        }

        /// <summary>
        /// Example with time 0.5 and dt 0.3 per check: the first check leaves 0.2, the second
        /// leaves -0.1, and the third returns the destination. With an Undefined destination the
        /// state never leaves by itself.
        /// </summary>
        protected override uint CheckTransImp(float _dt)
        {
            if (m_transTime <= .0f && m_destState != EntityState.Undefined)
                return (uint)m_destState;
            m_transTime -= _dt;
            return this.m_id;
        }
    }
}
