/*
 * A finite state machine over uint state IDs for an Entity, with guarded transitions keyed by
 * EntityState. TryTransTo first settles any pending transition. It then asks the current state and
 * the host whether the move is allowed and applies a few rules for specific states. Finally it
 * either refreshes the current state or performs a full transition.
 */
using System;
using UnityEngine;
using Common;
using PelnoTra;
using PelroTo.VFX;

namespace PelroTo
{
    public class EntityFSM : FSM<uint>
    {
        protected Entity m_host;

        /// <summary>
        /// Supplies the comparer and the hash for uint IDs. The hash is the ID itself.
        /// </summary>
        static EntityFSM()
        {
            IDComparer = 
            (uint l, uint r) => 
            {
                return l.CompareTo(r);
            };

            IDHashCode = 
            (uint id) => 
            {
                return (int)id;
            };
        }

        public EntityFSM(Entity host)
            : base(0)
        {
            m_host = host;
        }

        protected override bool OnInit(object param)
        {
            bool ret = base.OnInit(param);
            // One zero-time Update right after base initialisation lets the machine act on its
            // initial state at once.
            Update(.0f);

            return ret;
        }
        public EntityFState GetCurrentState()
        {
            return m_currentState as EntityFState;
        }

        public bool SetDefaultStateId(EntityState state)
        {
            return base.SetDefaultStateId((uint)state);
        }

        public bool TryTransTo(EntityState id, CtrCmd arg = null)
        {
            // Pending goal states are drained first, so cur is the settled state.
            while (GetGoalState() != null)
            {
                Update(0f);
            }

            var cur = GetCurrentState();

            if (!cur.IsTransAble((uint)id))
            {
                return false;
            }

            if (m_host.IsTransAble(cur.GetId(), (uint)id))
            {
                if ( cur.GetId() == (uint)EntityState.SkillCharge && id == EntityState.Prepare)
                {
                    if(arg.CreateReader() == null )//蓄力准备动作必须要配才能播，否则不进行技能动作
                        return false;
                }

                // A hit reaction is refused while the host's pfsm holds the Falling state.
                if (id == EntityState.BeAttacked && m_host.pfsm.IsExistState((uint)EntityState.Falling))
                {
                    return false;
                }

                // Asking for the active state again refreshes it with the new command instead of
                // exiting and re-entering it, and this counts as success.
                if ((uint)id == cur.GetId())
                {
                    cur.OnRefresh(arg);
                    return true;
                }

                return base.TransTo((uint)id, arg);
            }

            return false;
        }

        /// <summary>
        /// An arg that is not a CtrCmd becomes null.
        /// </summary>
        public virtual bool TryTransTo(uint id, object arg = null)
        {
            return TryTransTo((EntityState)id, arg as CtrCmd);
        }
    }
}
