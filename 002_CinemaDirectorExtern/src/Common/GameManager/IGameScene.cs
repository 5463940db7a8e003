/*
 * Manages a scene's stack of game states. Callers queue StateCues through PushState, and
 * _Update_Internal, called once per frame, moves that queue onto the stack, advances the top cue
 * through New, TransIn, Running, TransOut and Exited, and ticks the cues whose reserved action
 * allows it. Each cue keeps its own stacks of states and reserved actions. When a cue is pushed,
 * the cues beneath it record a state; when the top cue exits, those entries are popped and Suspend
 * or Resume restores them. A shared StackLock counts active walks of the two lists, and states
 * pushed as dynamic are tracked in a separate list until DeleteState drops them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.GameManager
{
    /// <summary>
    /// The protected PushState(uint, ...) returns false here, so the generic PushState and
    /// ChangeToState overloads queue nothing unless a subclass overrides it.
    /// </summary>
    public class IGameScene
    {
        /// <summary>
        /// The id is only stored and handed back by GetId; it defaults to -1.
        /// </summary>
        public IGameScene(int id = -1)
        {
            m_Id=id;
        }

        public virtual bool OnProcessTransition() { return true; }

        public virtual void OnEnterScene()     { }
        public virtual void OnExitScene()      { }
        public virtual void OnBeginRender() { }
        public virtual void OnEndRender() { }
        /// <summary>
        /// Called at the start of every _Update_Internal, before any state work.
        /// </summary>
        public virtual void OnUpdate(float deltaTime) { }

        /// <summary>
        /// Walks from the top of the stack down and returns the first entry's state castable to T,
        /// or null when there is none.
        /// </summary>
        public T GetState<T>() where T : class
        {
            T src = null;
            // Only the active stack is searched, not the queue, so a state pushed this frame is
            // found only after the next _Update_Internal has moved it over.
            for( LinkedListNode<StateCue> it = m_stateStack.Last; it != null; it = it.Previous )
            {
                src = it.Value.state as T;
                if (src != null)
                    break;
            }
            return src;
        }
        /// <summary>
        /// Same search as above, with success reported as a bool.
        /// </summary>
        public bool GetState<T>( out T scene ) where T : class
        {
            scene = GetState<T>();
            return scene != null;
        }

        //! Pop all states, go to the previous scene.
        //!		@caller	only when state is this caller, it'll leave the scene.
        //!	Pervent to leave current scene from 'prev scene'.
        //!	@return success or not.
        public bool PopState( IGameState caller = null )
        {
            if (m_stateStack.Count == 0)
                return false;
            // With a caller given, only the state currently on top may start the pop, so a lower
            // state cannot pop the one above it.
            if (caller != null && m_stateStack.Last.Value.state != caller)
                return false;
            // Cues still in New have never been entered and are skipped, and so are cues already
            // in TransOut. For a stack [A Running, B Running, C TransOut], the call marks B
            // TransOut with A as its next state, and a second call would then mark A.
            for (LinkedListNode<StateCue> it = m_stateStack.Last; it != null; it = it.Previous)
            {
                var node = it.Value;
                if (node.GetState() == StateType.New)
                    continue;
                if (node.GetState() != StateType.TransOut)
                {
                    node.SetState(StateType.TransOut);
                    if (it.Previous != null)
                    {
                        // Records the cue below as the state that will become current once this
                        // one has left.
                        node.SetNextState(it.Previous.Value.state);
                    }
                    return true;
                }
            }
            // Reached when every cue is New or already TransOut.
            return false;
        }

        //! Pop all states and new state 
        //!	@return success or not.
        public bool PopAll()
        {
            if (m_stateStack.Count == 0)
                return false;
            // Walks from bottom to top and points each cue's next state at the cue above it. Cues
            // never entered go straight to Exited so they get no Leave call; the rest go to
            // TransOut and are dropped by the update loop.
            var it = m_stateStack.First;
            for (; it != null;)
            {
                var node = it.Value;
                // The iterator advances before the node is handled, so the cue above is known when
                // setting the next state.
                it = it.Next;
                if (it != null)
                {
                    node.SetNextState(it.Value.state);
                }
                if (node.GetState() == StateType.New)
                {
                    node.SetState(StateType.Exited);
                    continue;
                }
                if (node.GetState() != StateType.TransOut)
                {
                    node.SetState(StateType.TransOut);
                }
            }
            return true;
        }



        //! Get the current state of scene.
        //!	@return the pointer of state.
        public IGameState GetCurrentState()
        {
            // Only the active stack counts; queued cues are not current until _Update_Internal
            // moves them.
            return (m_stateStack.Count > 0) ? m_stateStack.Last.Value.state : null;
        }
        public StateCue GetCurrentStateCue()
        {
            return (m_stateStack.Count > 0) ? m_stateStack.Last.Value : null;
        }

        /// <summary>
        /// Clears the flag that WantExit reports, then runs the subclass hook.
        /// </summary>
        public void _Enter_Internal()
        {
            m_isExited = false;
            this.OnEnterScene();
        }
        //! scene will be exited, removing all state
        public void _Exit_Internal()
        {
            // Set first, so WantExit reports true even when there are no states to clean up.
            m_isExited = true;
            var empty =     m_stateStack.Count == 0 &&
                            m_newSceneStack.Count == 0;
            if (empty)
                return;
            if (!m_lock.locked() && m_lock.newLocked())
            {
            }
            // Active cues are handled from bottom to top, then queued cues. Leave is called only
            // on cues that were entered, while ReleaseState is called on every cue.
            for (int i = 0; i < m_stateStack.Count; i++)
            {
                var tmp = m_stateStack.ElementAt(i);
                if (tmp.GetState() != StateType.New) {
                    tmp.state.Leave(tmp);
                }
                tmp.state.ReleaseState();
                if (tmp.isDynamicState)
                {
                    DeleteState(tmp.state);
                }
            }
            for (int i = 0; i < m_newSceneStack.Count; i++)
            {
                var tmp = m_newSceneStack.ElementAt(i);
                if (tmp.GetState() != StateType.New) {
                    tmp.state.Leave(tmp);
                }
                tmp.state.ReleaseState();
                if (tmp.isDynamicState)
                {
                    DeleteState(tmp.state);
                }
            }
            m_stateStack.Clear();
            m_newSceneStack.Clear();
            // Cleared after the per-cue DeleteState calls, so dynamic states not found in either
            // list are dropped as well.
            m_dynamicStateContainer.Clear();
            // The subclass hook runs after every state has been left and released.
            OnExitScene();
        }

        public void _Update_Internal(float deltaTime)
        {
            OnUpdate(deltaTime);
            StateCue The = null;
            // First phase: drops Exited cues below the top. The walk stops at Last, so the top cue
            // is left for the transition code below. On an empty stack First and Last are both
            // null and the loop does not run.
            using (SLockStack slck = new SLockStack(m_lock))
            {
                var it = m_stateStack.First;
                while (it != m_stateStack.Last)
                {
                    The = it.Value;
                    if (The.GetState() == StateType.Exited)
                    {
                        if (The.isDynamicState)
                        {
                            DeleteState(The.state);
                        }
                        var next = it.Next;
                        m_stateStack.Remove(it);
                        it = next;
                    }
                    else
                        it = it.Next;
                }
            }
        // Second phase. While the top cue is TransOut and its out-transition reports done, the cue
        // is left, removed, and the cues beneath are restored, then the check repeats, so several
        // finished cues can go in one frame. An unfinished transition returns at once, so queued
        // pushes and ticking wait for it.
        Repop:
            if (m_stateStack.Count > 0)
            {
                using (SLockStack slck = new SLockStack(m_lock))
                {
                    The = m_stateStack.Last.Value;
                    if (The.GetState() == StateType.TransOut)
                    {
                        if (The.state.OnProcessTransitionOut(deltaTime))
                        {
                            // Read before removal: only a cue that was pushed with the recursive
                            // flag restores the cues below the one directly beneath it.
                            bool recic = The.IsActionRecursive();
                            The.state.Leave(The);
                            The.SetState(StateType.Exited);
                            if (The.isDynamicState)
                            {
                                DeleteState(The.state);
                            }
                            m_stateStack.RemoveLast();
                            // Each cue below pops the state it pushed when the exiting cue
                            // arrived. If B was Running and was suspended by C, B holds [Running,
                            // Suspend]; PopState returns Suspend, GetState is now Running, and
                            // Resume(B) is called.
                            for (var it = m_stateStack.Last; it != null; it = it.Previous)
                            {
                                var node = it.Value;
                                var oldState = node.PopState();
                                var newState = node.GetState();
                                node.PopReservedAction();
                                if (oldState != newState)
                                {
                                    if (newState == StateType.Suspend && oldState == StateType.Running)
                                    {
                                        node.state.Suspend(node);
                                    }
                                    else if (newState == StateType.Running && oldState == StateType.Suspend)
                                    {
                                        node.state.Resume(node);
                                    }
                                }
                                // The walk also stops after the first cue built with the
                                // stop-recursive flag, once that cue has been restored.
                                if (!recic)
                                    break;
                                if (node.IsStopActionRecursive())
                                    break;
                            }
                            goto Repop;
                        }
                        else
                            return;
                    }
                }
            }

            // Queued cues are walked from oldest to newest and each is added on top. With several
            // pushes in one frame, the newest ends up on top.
            if (m_newSceneStack.Count > 0)
            {
                // Both counters are raised, so PushState calls made from Leave, Suspend or Resume
                // during this phase return false instead of changing the queue being walked.
                using (SLockStack slck = new SLockStack(m_lock))
                using (NSLockStack nslck = new NSLockStack(m_lock))
                {
                    for (var newIt = m_newSceneStack.First; newIt != null; newIt = newIt.Next)
                    {
                        var newCue = newIt.Value;
                        if (m_stateStack.Count > 0)
                        {

                            // Terminate removes cues from the top down, calling Leave on those
                            // that were entered. Only the top cue goes unless the new cue is
                            // recursive, and a removed stop-recursive cue ends the run.
                            if (newCue.GetReservedAction() == ReservedAction.Terminate)
                            {
                                while (m_stateStack.Count > 0)
                                {
                                    The = m_stateStack.Last.Value;
                                    if ( The.GetState() != StateType.New)
                                        The.state.Leave(The);
                                    if (The.isDynamicState)
                                    {
                                        DeleteState(The.state);
                                    }
                                    m_stateStack.RemoveLast();
                                    if (!newCue.IsActionRecursive())
                                        break;
                                    if (The.IsStopActionRecursive())
                                        break;
                                }
                            }
                            else
                            {
                                // Any other action pushes one entry onto both stacks of each
                                // visited cue: the new cue's raw action, with its flags, and a
                                // state. Suspend or Resume is called only for a real
                                // Running/Suspend change, and the restore loop later pops the
                                // matching entry. Cues still in New are skipped and get no entry.
                                for (var oldIt = m_stateStack.Last; oldIt != null; oldIt = oldIt.Previous)
                                {
                                    The = oldIt.Value;
                                    var oldState = The.GetState();
                                    if (oldState == StateType.New)
                                        continue;
                                    The.PushReservedAction(newCue._GetReservedAction_Internal());
                                    // The new cue's action with its flags stripped, mapped to a
                                    // state by _ActionToState.
                                    var newState = _ActionToState(newCue.GetReservedAction());
                                    if (oldState != newState)
                                    {
                                        if (oldState == StateType.Running && newState == StateType.Suspend)
                                        {
                                            The.state.Suspend(The);
                                            The.PushState(newState);
                                        }
                                        else if (oldState == StateType.Suspend && newState == StateType.Running)
                                        {
                                            The.state.Resume(The);
                                            The.PushState(newState);
                                        }
                                        else
                                        {
                                            // The old state is pushed again even without a change,
                                            // so the pop done when the new cue exits takes off an
                                            // entry this push added.
                                            The.PushState(oldState);
                                        }
                                    }
                                    else
                                    {
                                        The.PushState(oldState);
                                    }
                                    if (!newCue.IsActionRecursive())
                                        break;
                                    if (The.IsStopActionRecursive())
                                        break;
                                }
                            }
                        }
                        // Added on top whatever its action; with several pushes in a frame each
                        // new cue sees the previous one as the top.
                        m_stateStack.AddLast(newCue);
                    }
                    m_newSceneStack.Clear();
                }
            }

            // With no states there is nothing to enter, advance or tick.
            if (m_stateStack.Count == 0)
            {
                return;
            }
            using (SLockStack slck = new SLockStack(m_lock))
            {
                The = m_stateStack.Last.Value;
                // Keeps only the flag bits of the top cue's current reserved action and sets its
                // low 16 bits to 3, so whatever action the cue was pushed with, the top cue
                // carries that low value from here on.
                var inReserved = (uint)The._GetReservedAction_Internal();
                inReserved &= StateCue.FlagMask;
                The.SetReservedAction((ReservedAction)(3u | inReserved));
                switch (The.GetState())
                {
                    // Enter runs once, then the cue moves to TransIn and the frame ends, so the
                    // in-transition and ticking start next frame.
                    case StateType.New:
                        {
                            The.state.Enter(The);
                            The.SetState(StateType.TransIn);
                            return;
                        }
                    case StateType.TransIn:
                        {
                            // Once the in-transition reports done the cue is Running and can be
                            // ticked in this same frame by the loop below.
                            if (The.state.OnProcessTransitionIn(deltaTime))
                            {
                                The.SetState(StateType.Running);
                            }
                            break;
                        }
                    case StateType.TransOut:
                        {
                            // Same exit and restore as the second phase, but without repeating for
                            // further TransOut cues.
                            if (The.state.OnProcessTransitionOut(deltaTime))
                            {
                                bool recicc = The.IsActionRecursive();
                                The.state.Leave(The);
                                The.SetState(StateType.Exited);
                                if (The.isDynamicState)
                                {
                                    DeleteState(The.state);
                                }
                                m_stateStack.RemoveLast();
                                for (var it = m_stateStack.Last; it != null; it = it.Previous)
                                {
                                    var node = it.Value;
                                    var oldState = node.PopState();
                                    var newState = node.GetState();
                                    node.PopReservedAction();
                                    if (oldState != newState)
                                    {
                                        if (newState == StateType.Suspend && oldState == StateType.Running)
                                        {
                                            node.state.Suspend(node);
                                        }
                                        else if (newState == StateType.Running && oldState == StateType.Suspend)
                                        {
                                            node.state.Resume(node);
                                        }
                                    }
                                    if (!recicc)
                                        break;
                                    if (node.IsStopActionRecursive())
                                        break;
                                }
                            }
                            break;
                        }
                }
                // Tick pass from bottom to top. A Running cue whose low 16 bits are OnlyTick or
                // TickAndRender gets OnUpdate, and a false return marks it TransOut. A top cue
                // then exits through the second phase on a later frame; a lower one waits in
                // TransOut.
                for (var it = m_stateStack.First; it != null; it = it.Next)
                {
                    switch (it.Value.GetReservedAction())
                    {
                        case ReservedAction.OnlyTick:
                        case ReservedAction.TickAndRender:
                            if( it.Value.GetState() == StateType.Running && !it.Value.state.OnUpdate(deltaTime))
                            {
                                it.Value.SetState(StateType.TransOut);
                            }
                            break;
                    }
                }
            }
        }

        public void _Render_Internal()
        {
        }

        /// <summary>
        /// Suspend and OnlyRender map to Suspend; every other value, including Terminate, maps to
        /// Running.
        /// </summary>
        static StateType _ActionToState(ReservedAction action)
        {
            // Strips the flag bits, which StateCue keeps in the upper 16 bits.
            action &= (ReservedAction)65535;
            StateType ret = StateType.Running;
            switch (action)
            {
                case ReservedAction.Suspend:
                case ReservedAction.OnlyRender:
                    ret = StateType.Suspend;
                    break;
                case ReservedAction.OnlyTick:
                case ReservedAction.TickAndRender:
                    ret = StateType.Running;
                    break;
                case ReservedAction.Terminate:
                default:
                    break;
            }
            return ret;
        }

        public bool PushState<T>(T SceneTypeID,
            object arg = null,
            ReservedAction InReserved = ReservedAction.Suspend)
             where T : IConvertible
        {
            // Convert.ToUInt32 accepts enums and integer types; a negative or too large id throws
            // OverflowException.
            return PushState(Convert.ToUInt32(SceneTypeID), arg, InReserved);
        }

        public bool ChangeToState<T>(T SceneTypeID,
                object arg = null,
                ReservedAction InReserved = ReservedAction.Terminate)
            where T : IConvertible
        {
            // Same as PushState except for the default action, Terminate, which makes the new
            // state replace the top cue rather than suspend it.
            return PushState(Convert.ToUInt32(SceneTypeID), arg, InReserved);
        }
        //! push a new state into scene.
        //!	@caution: assert when state type is invalid, or scene is terminate.
        virtual protected bool PushState(uint SceneTypeID,
                            object arg = null,
                            ReservedAction InReserved = ReservedAction.Suspend)
        {
            // The base scene cannot build a state from an id.
            return false;
        }

        // find all state call type
        //	e.g: SceneStateDefaut.
        //  this function purely used to destroy a state.
        public virtual void DeleteState(IGameState state)
        {
            // Removes only the first matching entry from the dynamic list and calls nothing on the
            // state; an unknown state is ignored.
            for (var node = m_dynamicStateContainer.First; node != null; node = node.Next)
            {
                if (node.Value == state)
                {
                    m_dynamicStateContainer.Remove(node);
                    return;
                }
            }
        }

        public bool PushState(IGameState state,
               object arg = null,
            ReservedAction inReserved = ReservedAction.Suspend,
            bool isDynamicState = false
            )
        {
            // Refused while the queue is being drained in _Update_Internal.
            if (m_lock.newLocked())
                return false;
            if (state == null)
                return false;
            StateCue newCue = new StateCue(state, arg, inReserved, isDynamicState);
            // Chains states in push order. With A on top and B then C pushed in one frame: A.next
            // = B, B.prev = A, B.next = C, C.prev = B.
            if (m_newSceneStack.Count > 0)
            {
                var node = m_newSceneStack.Last.Value;
                if (node != null )
                {
                    node.SetNextState(state);
                    newCue.SetPrevState(node.state);
                }
            }
            else
            {
                var node = GetCurrentStateCue();
                if (node != null)
                {
                    node.SetNextState(state);
                    newCue.SetPrevState(node.state);
                }
            }
            m_newSceneStack.AddLast(newCue);
            // The same state added twice as dynamic is listed twice, and each DeleteState call
            // removes one entry.
            if (isDynamicState)
            {
                m_dynamicStateContainer.AddLast(state);
            }
            return true;
        }

        /// <summary>
        /// True from _Exit_Internal until the next _Enter_Internal.
        /// </summary>
        public bool WantExit()
        {
            return m_isExited;
        }

        public int GetId()
        {
            return m_Id;
        }

        /// <summary>
        /// Raises the stack counter for the length of a using block; because it is a counter,
        /// nested scopes release correctly.
        /// </summary>
        private struct SLockStack : IDisposable
        {
            StackLock m_lock;
            public SLockStack(StackLock locker)
            {
                m_lock = locker;
                m_lock.lockStack++;
            }
            public void Dispose()
            {
                m_lock.lockStack--;
            }
        }
        private struct NSLockStack : IDisposable
        {
            StackLock m_lock;
            public NSLockStack(StackLock locker)
            {
                m_lock = locker;
                m_lock.lockNewStack++;
            }
            public void Dispose()
            {
                m_lock.lockNewStack--;
            }
        }
        /// <summary>
        /// Counters shared by both guards: locked() is true while the active stack is being walked,
        /// newLocked() while the queue is being drained.
        /// </summary>
        private class StackLock
        {
            public int lockStack = 0;
            public int lockNewStack = 0;
            
            public bool locked()
            {
                return lockStack != 0;
            }
            public bool newLocked()
            {
                return lockNewStack != 0;
            }
            void Lock() { lockStack++; lockNewStack++; }
            void Unlock() { lockStack--; lockNewStack--; }
        }
        private int m_Id = -1;
        private bool m_isExited=false;

        /// <summary>
        /// Bottom of the stack is First and the current state is Last.
        /// </summary>
        private LinkedList<StateCue> m_stateStack = new LinkedList<StateCue>();	
        /// <summary>
        /// Cues pushed since the last update, oldest first; _Update_Internal empties it.
        /// </summary>
        private LinkedList<StateCue>		m_newSceneStack = new LinkedList<StateCue>();
        private StackLock m_lock = new StackLock();

        /// <summary>
        /// States pushed with isDynamicState, tracked until DeleteState or _Exit_Internal removes
        /// them.
        /// </summary>
        private LinkedList<IGameState> m_dynamicStateContainer = new LinkedList<IGameState>();
    }
}
