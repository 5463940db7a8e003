/*
 * Holds the set of states a character has active at once, so several pet states can run side by
 * side instead of there being one current state. OnInit binds the host Character, which decides
 * which transitions are allowed and which states exclude each other. TryTransToEx checks the goal
 * against every active state, builds it through the host, evicts one state that excludes it, then
 * runs Init and Enter before adding it. Update ticks the active states in list order, and the
 * query methods scan the same list by ID. DeleteState and OnDestroy run Exit then Destroy on
 * whatever they remove.
 */
using System.Collections.Generic;

namespace PelnoTra.PFSM
{
    /// <summary>
    /// 宠物FSM
    /// </summary>
    public class PFSM : StateBase
    {
        /// <summary>
        /// 这个FSM所属的实体和其它置
        /// </summary>
        protected Character m_host;

        /// <summary>
        /// 当前状态集合
        /// </summary>
        private List<StateBase> m_states = new List<StateBase>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public PFSM()
            : base(0u)
        {
        }
        /// <summary>
        /// 试图转换到另外一个状态
        /// </summary>
        /// <param name="goalId">目标状态ID</param>
        /// <param name="arg">参数</param>
        public bool TryTransTo(uint goalId, object arg = null)
        {
            // Wraps TryTransToEx so that any nonzero code, including every negative error, reads
            // as false; callers that need the reason use TryTransToEx directly.
            return TryTransToEx(goalId, arg) == 0;
        }
        /// <summary>
        /// 试图转换到另外一个状态
        /// </summary>
        /// <param name="goalId">目标状态ID</param>
        /// <param name="arg">参数</param>
        /// <return>0---正确退出 , 小于0错误退出</return>
        public int TryTransToEx(uint goalId, object arg = null)
        {
            // Without a host there is nothing to ask about transitions or state creation, which is
            // the case when OnInit received a param that is not a Character.
            if (m_host == null)
            {
                return -1;
            }

            // Every active state must allow the goal. If the goal is already active the result is
            // -3, and if the host's IsPTransAble rejects any single active state's ID the result
            // is -4, even when the others would allow it. With A and B active and goal C, a false
            // for (A, C) stops the attempt before B is checked.
            for (int i = 0; i < m_states.Count; i++)
            {
                uint id = m_states[i].GetId();
                if (id == goalId)
                {
                    return -3;
                }

                if (!m_host.IsPTransAble(id, goalId))
                {
                    return -4;
                }
            }

            // The host builds a fresh state instance. A null result, or one whose TransAble
            // refuses, returns -5 before any active state is touched, so a failed attempt leaves
            // the set unchanged.
            StateBase goalState = m_host.CreateSateByID(goalId);
            if (goalState == null || !goalState.TransAble())
            {
                return -5;
            }

            StateBase removed = null;
            // Only the first active state that the host marks as mutually exclusive with the goal
            // is removed, so a second exclusive state would stay active alongside it. Breaking
            // right after Remove also avoids skipping the element that shifts into the freed slot.
            for (int i = 0; i < m_states.Count; i++)
            {
                removed = m_states[i] as StateBase;

                // 转到的状态和当前状态互斥 退出当前状态
                if (m_host.IsPMutex(removed.GetId(), goalState.GetId()))
                {
                    m_states.Remove(removed);
                    
                    removed.Exit();
                    removed.Destroy();

                    break;
                }
            }
            // 重新进入
            goalState.HostPFSM = this;
            // HostPFSM is set before Init and Enter so the new state can reach this FSM during its
            // own setup. The state joins the list only after Enter, and Update ticks it from then
            // on.
            goalState.Init(arg);
            goalState.Enter();
            m_states.Add(goalState);

            return 0;
        }

        /// <summary>
        /// 删除PFSM中的一个记忆状态，慎用
        /// </summary>
        /// <param name="id"></param>
        public void DeleteState(uint id)
        {
            // Removes the state with this ID the same way an eviction does: first out of the list,
            // then Exit and Destroy. An ID that is not active is ignored.
            StateBase state = FindById(id);
            if (state != null)
            {
                m_states.Remove(state);
                state.Exit();
                state.Destroy();
            }
        }

        /// <summary>
        /// 当前存在不可移动的状态，如死亡，打坐
        /// </summary>
        /// <returns></returns>
        public bool IsExistCanNotMoveState()
        {
            // Three IDs resolve to the fixed three-argument overload rather than the params one,
            // so this path builds no array.
            return IsExistState((uint)StateIDDefine.PFSM_Dead, (uint)StateIDDefine.PFSM_Sleep, (uint)StateIDDefine.PFSM_Deprivation);
        }
        /// <summary>
        /// 以状态ID检索状态
        /// </summary>
        /// <param name="id">状态ID</param>
        /// <returns>状态类实例</returns>
        public StateBase FindById(uint id)
        {
            // Returns the first active state with this ID, or null. TryTransToEx never adds a goal
            // ID that is already active.
            for (int i = 0; i < m_states.Count; i++)
            {
                if (m_states[i].GetId() == id)
                {
                    return m_states[i];
                }
            }

            return null;
        }
        /// <summary>
        /// 是否存在某些状态
        /// </summary>
        /// <param name="id">状态ID数组</param>
        /// <returns>存在返回true ， 否则返回false</returns>
        public bool IsExistState(params uint[] id)
        {
            // True when any active state's ID matches any of the given IDs; an empty array gives
            // false. The two-, three- and four-argument overloads below make the same check
            // without building an array.
            for (int i = 0; i < m_states.Count; i++)
            {
                for (int j = 0; j < id.Length; j++)
                {
                    if (id[j] == m_states[i].GetId())
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// 是否存在某个状态
        /// </summary>
        /// <param name="id">状态ID</param>
        /// <returns>存在返回true， 否则返回false</returns>
        public bool IsExistState(uint id)
        {
            for (int i = 0; i < m_states.Count; i++)
            {
                if (id == m_states[i].GetId())
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 是否存在某些状态
        /// </summary>
        /// <param name="id1">状态ID1</param>
        /// <param name="id2">状态ID2</param>
        /// <returns>存在返回true， 否则返回false</returns>
        public bool IsExistState(uint id1, uint id2)
        {
            for (int i = 0; i < m_states.Count; i++)
            {
                uint id = m_states[i].GetId();
                if (id1 == id || id2 == id)
                {
                    return true;
                }
            }
            
            return false;
        }
        /// <summary>
        /// 是否存在某些状态
        /// </summary>
        /// <param name="id1">状态ID1</param>
        /// <param name="id2">状态ID2</param>
        /// <param name="id3">状态ID3</param>
        /// <returns>存在返回true， 否则返回false</returns>
        public bool IsExistState(uint id1, uint id2, uint id3)
        {
            for (int i = 0; i < m_states.Count; i++)
            {
                uint id = m_states[i].GetId();
                if (id1 == id || id2 == id || id3 == id)
                {
                    return true;
                }
            }
            
            return false;
        }
        /// <summary>
        /// 是否存在某些状态
        /// </summary>
        /// <param name="id1">状态ID1</param>
        /// <param name="id2">状态ID2</param>
        /// <param name="id3">状态ID3</param>
        /// <param name="id4">状态ID4</param>
        /// <returns>存在返回true， 否则返回false</returns>
        public bool IsExistState(uint id1, uint id2, uint id3, uint id4)
        {
            for (int i = 0; i < m_states.Count; i++)
            {
                uint id = m_states[i].GetId();
                if (id1 == id || id2 == id || id3 == id || id4 == id)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// 以下都是IState接口的虚方法
        /// </summary>
        protected override bool OnInit(object param)
        {
            // A param that is not a Character leaves m_host null while initialisation still
            // reports success; TryTransToEx then fails with -1.
            m_host = param as Character;
            return true;
        }
        protected override void OnDestroy()
        {
            // Each active state gets Exit then Destroy in list order before the list is emptied,
            // the same teardown that eviction and DeleteState use.
            for (int i = 0; i < m_states.Count; i++)
            {
                StateBase state = m_states[i];
                state.Exit();
                state.Destroy();
            }

            m_states.Clear();
        }
        public bool Update(float _dt)
        {
            // Ticks every active state in list order; the result is always true.
            for (int i = 0; i < m_states.Count; i++)
            {
                m_states[i].Update(_dt);
            }

            return true;
        }

        /// <summary>
        /// 获取宿主
        /// </summary>
        public Character Host
        {
            get { return m_host; }
        }

        /// <summary>
        /// FSM所对应的当前状态集合
        /// </summary>
        public System.Collections.Generic.List<StateBase> CurrentStates
        {
            // Returns the live list, so adding or removing through it skips the Enter, Exit and
            // Destroy calls that TryTransToEx and DeleteState make.
            get { return m_states; }
        }
    }
}
