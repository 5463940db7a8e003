using System.Collections.Generic;

namespace Common.GameManager
{
    //! state wrapper
    public class StateCue
    {
        public const uint UserDataSize = 256;
        /// <summary>
        /// Upper 16 bits hold flags and lower 16 bits hold the ReservedAction value.
        /// </summary>
        public const uint FlagMask = 0xFFFF0000;
        /// <summary>
        /// Set on a pushed cue, so its push or pop affects several cues below it instead of one.
        /// </summary>
        public const uint RecursiveFlag = 0x80000000;
        /// <summary>
        /// Marks a cue where a recursive push or pop stops.
        /// </summary>
        public const uint StopRecursiveFlag = 0x40000000;

        public IGameState state { get { return m_state; } }
        public bool isDynamicState{ get { return m_isDynamicState; } }
        public object stateEnterArg{ get { return m_stateEnterArg; } }

        /// <summary>
        /// Links set by the scene when cues are queued or popped.
        /// </summary>
        public IGameState prevState { get { return m_prevGameState; } }
        public IGameState nextState { get { return m_nextGameState; } }

        public void SetPrevState( IGameState state ){ m_prevGameState = state; }
        public void SetNextState( IGameState state ){ m_nextGameState = state; }

        public StateCue(IGameState state, object arg, ReservedAction inReserved, bool isDynamicState)
        {
            m_stateStack.AddLast(StateType.New);
            // Seeds the action stack so Last is never null. SetReservedAction below overwrites
            // this entry.
            m_reservedActionStack.AddLast(3u);
            m_state = state;
            m_stateEnterArg = arg;
            this.SetState(StateType.New);
            m_isDynamicState = isDynamicState;
            // StopRecursiveFlag is kept in its own field and removed from the stored action. For
            // example, Recursive|StopRecursive|action stores Recursive|action.
            m_stopRecursive = ((uint)inReserved & StopRecursiveFlag) != 0;
            inReserved = (ReservedAction)((uint)inReserved & ~StopRecursiveFlag);
            this.SetReservedAction(inReserved);
        }
            
        /// <summary>
        /// The top entry of the state stack is the cue's current state.
        /// </summary>
        public StateType GetState()
        {
            return m_stateStack.Last.Value;
        }
        //! replace cue's reserved-action
        public bool SetReservedAction(ReservedAction state)
        {
            // At End or later, reserved actions are frozen and calls return false.
            if (this.GetState() >= StateType.End)
                return false;
            m_reservedActionStack.Last.Value = (uint)state;
            return true;
        }
        //! push a reserved-actions
        public bool  PushReservedAction  (ReservedAction state)
        {
            if (this.GetState() >= StateType.End)
                return false;
            m_reservedActionStack.AddLast((uint)state);
            return true;
        }
        //! switch state to the cue
        //		@return whether the switch have effects on the cue.
        public bool SetState( StateType state )
        {
            // At End or later, only a move to Exited is accepted.
            if (this.GetState() >= StateType.End && state != StateType.Exited)
                return false;
            m_stateStack.Last.Value = state;
            return true;
        }
        //! add another state at the tail of the state stack.
        //		@return whether the switch have effects on the cue.
        public bool		PushState	(StateType state)
        {
            if (this.GetState() >= StateType.End && state != StateType.Exited)
                return false;
            m_stateStack.AddLast(state);
            return true;
        }
        //! restore the state ( this will remove the last state in the state stack ).
        public StateType PopState()
        {
            var top = m_stateStack.Last.Value;
            // The bottom entry is never removed, and states at End or later are not popped. The
            // old top is returned either way.
            if (m_stateStack.Count > 1 && top < StateType.End)
                m_stateStack.RemoveLast();
            return top;
        }
        //! whether or not recursively the current action
        public bool IsActionRecursive()
        {
            return 0u != (m_reservedActionStack.Last.Value & RecursiveFlag);
        }
        //! whether or not to keep the RecursiveFlag while processing parent cue
        public bool IsStopActionRecursive()
        {
            return m_stopRecursive;
        }
        //! get the reserved 
        public ReservedAction GetReservedAction()
        {
            // Masks off the flag bits.
            return (ReservedAction) (m_reservedActionStack.Last.Value & 0xFFFF);
        }

        //! return raw reserved action in the stack
        public ReservedAction _GetReservedAction_Internal()
        {
            return (ReservedAction)m_reservedActionStack.Last.Value;
        }
        //! restore the reserved action ( this will clear the flags )
        public ReservedAction PopReservedAction()
        {
            var top = (ReservedAction) (m_reservedActionStack.Last.Value & 0xFFFF);
            // Keeps the bottom entry so Last stays valid. The returned value has its flags
            // stripped.
            if (m_reservedActionStack.Count > 1)
                m_reservedActionStack.RemoveLast();
            return top;         
        }

        private IGameState  m_state;
        private bool        m_isDynamicState;
        private bool        m_stopRecursive;
        private object      m_stateEnterArg;
        private IGameState  m_prevGameState, m_nextGameState;

        private LinkedList<StateType>	        m_stateStack = new LinkedList<StateType>();
        private LinkedList<uint>	            m_reservedActionStack = new LinkedList<uint>();
    }
}
