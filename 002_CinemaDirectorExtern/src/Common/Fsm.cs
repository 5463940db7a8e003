/*
 * Implements a hierarchical finite-state machine in which FSM owns states kept sorted by their
 * struct id and finds them by binary search. Each FSM.Update first applies any pending goal by
 * exiting the old state and entering the new one. It then ticks the current state and asks it
 * through CheckTrans for a next id, which becomes the goal for the following tick. Init must run
 * before the first Update so children are bound and a default state is picked, and because an FSM
 * is itself an FSMState, machines can nest.
 */
using System;
using System.Collections.Generic;

namespace Common
{
	public class FSMState<ID> : IDisposable where ID : struct
	{
		protected FSM<ID> m_parent = null;
		protected ID m_id = new ID();

		public void Dispose()
		{
		}

		protected virtual bool OnEnter() { return true; }
		protected virtual void OnExit() {}
		protected virtual bool OnUpdate(float _dt) { return true; }
		protected virtual bool OnInit(object param) { return true; }
		protected virtual void OnDestroy() {}

		/// <summary>
		/// Returning the state's own id means stay; any other id makes the parent machine schedule
		/// a transition to that id.
		/// </summary>
		protected virtual ID CheckTransImp(float _dt) { return m_id; }

		public FSMState(ID _id)
		{
			m_id = _id;
		}

		public bool Enter()
		{
			return OnEnter();
		}

		public void Exit()
		{
			OnExit();
		}

		/// <summary>
		/// A nested machine is routed to FSM.Update, which hides this method, so it runs its own
		/// transitions; a plain state runs OnUpdate and its bool result is dropped.
		/// </summary>
		public void Update(float _dt)
		{
			FSM<ID> fsm = this as FSM<ID>;
			if (fsm != null)
			{
				fsm.Update(_dt);
				return;
			}
			OnUpdate(_dt);
		}

		public bool Init(object param = null)
		{
			return OnInit(param);
		}

		public void Destroy()
		{
			OnDestroy();
		}

		public ID CheckTrans(float _dt) { return CheckTransImp(_dt); }

		public ID GetId() 
		{
			return m_id;
		}

		public FSM<ID> GetParent()
		{
			return m_parent;
		}

		public void BindParent(FSM<ID> parent)
		{
			m_parent = parent;
		}

		private ID Id
		{
			get { return m_id; }
		}	

		private object parent
		{
			get { return m_parent; }
		}
	}

	public class FSM<ID> : FSMState<ID> where ID : struct
	{
		public delegate int IDComparerImp(ID left, ID right);
		public delegate int IDGetHashCode(ID id);


		protected List<FSMState<ID> > m_states = new List<FSMState<ID>>();
		protected FSMState<ID> m_lastState = null;
		protected FSMState<ID> m_currentState = null;
		protected FSMState<ID> m_defaultState = null;
		protected FSMState<ID> m_goalState = null;
		protected bool m_updating = false;
		protected object m_goalStateParam = null;
		protected object m_userData = null;


		/// <summary>
		/// These are public and static per closed generic type, and the sorted list, LowerBound and
		/// IDComparerObj all rely on them agreeing with each other.
		/// </summary>
		public static IDComparerImp IDComparer;
		public static IDGetHashCode IDHashCode;

		public class IDComparerObj : IEqualityComparer<ID>
		{
			public static IDComparerObj sharedInstance
			{
				get 
				{
					if (_instance == null) 
					{
						_instance = new IDComparerObj ();
					}

					return _instance;
				}
			}

			public bool Equals (ID x, ID y)
			{
				return FSM<ID>.IDComparer (x, y) == 0;
			}

			public int GetHashCode (ID obj)
			{
				return FSM<ID>.IDHashCode (obj);
			}

			private static IDComparerObj _instance = null;
		}


		/// <summary>
		/// By default ordering uses Comparer&lt;ID&gt;.Default and hashing uses the id's own
		/// GetHashCode.
		/// </summary>
		static FSM()
		{
			IDComparer = delegate(ID l, ID r)
						{
							return Comparer<ID>.Default.Compare(l, r); 
						};

			IDHashCode = delegate(ID id)
						{
							return id.GetHashCode();
						};

		}

		public FSM(ID _id) : base(_id)
		{
		}

		public void Dispose()
		{
			_Destroy();
		}

		public static int CompareID(ID left, ID right)
		{
			return IDComparer (left, right);
		}

		private void SetDefaultState( FSMState<ID> _state)
		{
			m_defaultState = _state;
		}
		public FSMState<ID> GetDefaultState()
		{
			return m_defaultState;
		}

		public FSMState<ID> GetCurrentState()
		{
			return m_currentState;
		}

		public FSMState<ID> GetGoalState()
		{
			return m_goalState;
		}

		public FSMState<ID> GetLastState()
		{
			return m_lastState;
		}

		public object GetUserData() 
		{
			return m_userData;
		}

		public void SetUserData(object obj)
		{
			m_userData = obj;
		}

		public bool IsUpdating()
		{
			return m_updating;
		}
		
		private void EnsureSorted()
		{
			m_states.Sort(delegate(FSMState<ID> l, FSMState<ID> r){
				return IDComparer(l.GetId(), r.GetId());
			});
		}
		/// <summary>
		/// Returns the first index whose id is not less than key, or Count if there is none; with
		/// ids [1,3,5], key 3 gives 1, key 4 gives 2 and key 6 gives 3.
		/// </summary>
		private int LowerBound(ID key)
		{
			int first = 0; 
			int half, middle,len;
			len = m_states.Count;
			while(len > 0)
			{
				half = (len >> 1);
				middle = first + half;
				if (IDComparer(m_states[middle].GetId(), key) < 0)
				{
					first = middle + 1;
					len = len - half - 1;
				}
				else
				{
					len = half;
				}
			}
			return first;
		}

		/// <summary>
		/// The id comes from StateType's parameterless constructor; a duplicate id returns false
		/// and drops the new instance, otherwise it is inserted in sorted order and bound to this
		/// machine.
		/// </summary>
		public bool AddState<StateType>() where StateType:FSMState<ID>, new()
		{
			StateType state = new StateType ();
			FSMState<ID> res = null;
			int i = LowerBound (state.GetId ());
			if (i != m_states.Count && IDComparer (m_states [i].GetId (), state.GetId ()) == 0) {
				res = m_states [i];
				return false;
			} 
			m_states.Insert (i, state);
			state.BindParent(this);
			return true;
		}

		public bool AddState(FSMState<ID> state)
		{
			FSMState<ID> res = null;
			int i = LowerBound (state.GetId ());
			if (i != m_states.Count && IDComparer (m_states [i].GetId (), state.GetId ()) == 0) {
				res = m_states [i];
				return false;
			} 
			m_states.Insert (i, state);
			state.BindParent(this);
			return true;
		}

		public bool SetDefaultStateId( ID _id )
		{
			int i = LowerBound (_id);
			if (i != m_states.Count && IDComparer (m_states [i].GetId (), _id) == 0) {
				m_defaultState = m_states[i];
				return true;
			}
			return false;
		}

		public void SetEnterParam(object arg)
		{
			m_goalStateParam = arg;
		}

		public object GetEnterParam()
		{
			return m_goalStateParam;
		}

		/// <summary>
		/// Clears current and goal without calling Exit, so the next Update enters the default
		/// state afresh; the last and default states are kept.
		/// </summary>
		public void Reset() 
		{
			this.m_currentState = null;
			this.m_goalState = null;
			this.m_goalStateParam = null;
		}

		/// <summary>
		/// m_updating is reset in finally so it stays accurate even if a state throws.
		/// </summary>
		public bool Update(float _dt)
		{
			try 
			{
				m_updating = true;
				if (!OnUpdate(_dt)) 
				{
					return false;
				}
				if (m_states.Count == 0)
				{
					return false;
				}
				if (m_goalState != null) 
				{
					if (m_currentState != null) 
					{
						m_currentState.Exit();
					}
					m_lastState = m_currentState;
					m_currentState = m_goalState;
					m_goalState = null;
					bool dc = m_currentState.Enter();
					// The param is cleared right after Enter, so a state must read GetEnterParam
					// inside OnEnter.
					m_goalStateParam = null;
					if (dc)
					{
						m_currentState.Update(_dt);
					}
				}
				else if (m_currentState != null) 
				{
					m_currentState.Update(_dt);
				}
				else 
				{
					// This branch needs a default state, set by Init or SetDefaultStateId, before
					// the first Update.
					m_currentState = m_defaultState;
					bool b = m_currentState.Enter();
					m_goalStateParam = null;
					if (b) 
					{
						m_currentState.Update(_dt);
					}
				}
				// The request only sets a goal, which the next Update applies, and it forwards any
				// enter param a state stored during this tick.
				ID checkId = m_currentState.CheckTrans(_dt);
				if (CompareID(checkId, m_currentState.GetId()) != 0) 
				{
					TransTo(checkId, m_goalStateParam);
				}
				
				return true;
			}
			finally 
			{
				m_updating = false;
			}
		}

		/// <summary>
		/// Schedules rather than switches, and the change happens on the next Update. A goal
		/// already pending is first applied with a zero-time Update so it is not replaced unseen,
		/// and an unknown id returns false.
		/// </summary>
		public bool TransTo(ID goalId, object arg = null)
		{
			if (m_goalState != null) 
			{
				Update (0);
			}
			int i = LowerBound (goalId);
			if (i != m_states.Count && IDComparer (m_states [i].GetId (), goalId) == 0) {
				m_goalState = m_states[i];
				m_goalStateParam = arg;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs zero-time updates until no goal is pending, making a scheduled switch take effect
		/// immediately.
		/// </summary>
		public void FinishTransition()
		{
			while (m_goalState != null) 
			{
				Update (0);
			}
		}

		/// <summary>
		/// Stops at the first child whose Init fails, leaving later children uninitialized; without
		/// an explicit default, the lowest id after sorting becomes the default.
		/// </summary>
		protected override bool OnInit(object param)
		{
			EnsureSorted();
			for( int i = 0; i < m_states.Count; ++i ) 
			{
				FSMState<ID> _state = m_states[i];
				_state.BindParent(this);
				if (!_state.Init(param))
				{
					return false;
				}
			}
			if (m_defaultState == null && m_states.Count > 0)
			{
				m_defaultState = m_states[0];
			}
			return true;
		}

		protected override void OnDestroy() 
		{
			for (int i = 0; i < m_states.Count; ++i) 
			{
				FSMState<ID> state = m_states[i];
				state.Destroy();
			}
		}

		/// <summary>
		/// Destroys the children, then empties the list and drops every state reference, so the
		/// machine must be refilled and re-initialized before reuse.
		/// </summary>
		protected void _Destroy ( )
		{
			if (0 < m_states.Count) 
			{
				for(int i = 0; i < m_states.Count; ++i){
					FSMState<ID> state = m_states[i];
					state.Destroy ();
				}
				m_states.Clear ();
			}
			m_lastState = null;
			m_currentState = null;
			m_defaultState = null;
			m_goalState = null;
			m_goalStateParam = null;
		}
	}
}
