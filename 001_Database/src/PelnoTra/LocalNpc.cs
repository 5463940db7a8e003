/*
 * Defines an NPC whose locality flag is set from outside and whose state machine holds idle, rest,
 * move and passenger-mount states, plus the calls that move it into and out of the passenger
 * state. HandleForMount picks mount or dismount by whether a driver is given, and SetMountState
 * routes to TransToMount or TransOutMount. Both of those step the state machine once with zero
 * elapsed time so the transition takes effect within the same call.
 */
using UnityEngine;
using Common;
using PelroTo;
using GameLogic;

namespace PelnoTra
{
    public class LocalNpc : Npc
    {
        /// <summary>
        /// Public flag returned by IsLocal; Uninitialize clears it before base teardown so a reused
        /// instance starts as non-local.
        /// </summary>
        public bool m_isLocal;

        public override bool IsLocal()
        {
            return m_isLocal;
        }

        public override void Uninitialize()
        {
            m_isLocal = false;
            base.Uninitialize();
        }

        protected override bool SetupFSM()
        {
            // Clears the controller, then builds the physics machine with only the on-ground state
            // before the entity machine is created.
            m_controller = null;
            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);

            ResetDirection();

            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Rest());
            m_fsm.AddState(new Move());
            m_fsm.AddState(new MountAsPassenger());
            // Default state is _Begin rather than one of the four states added above.
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        public void HandleForMount(Character driver = null, Vector2? pos = null)
        {
            if (driver != null)
            {
                this.SetMountState(true, driver);
            }
            else
            {
                this.SetMountState(false, null);
                // The dismount path snaps to ground only when a position is supplied and the
                // transform still exists; with pos null the NPC stays where it is.
                if (this.transform != null && pos != null)
                {
                    this.RayCastToGroundXOZ((Vector2)pos);
                }
            }
        }

        public void SetMountState(bool value, Character driver)
        {
            if (this.fsm != null)
            {
                if (value)
                {
                    TransToMount(driver);
                }
                else
                {
                    TransOutMount();
                }
            }
        }

        public void TransToMount(Character driver)
        {
            if (this.fsm != null && !this.IsDead())
            {
                EntityFState currentState = this.fsm.GetCurrentState();
                // Enters the passenger state only when no state is current or a different one is;
                // if already mounted, the existing state is refreshed instead of restarted.
                if (currentState == null || (uint)EntityState.MountAsPassenger != currentState.GetId())
                {
                    this.fsm.TransTo((uint)EntityState.MountAsPassenger, null);
                    // Updating with 0 is relied on to complete the transition now, so the
                    // GetCurrentState call that follows returns the MountAsPassenger instance that
                    // receives the driver.
                    this.fsm.Update(0f);
                    (this.fsm.GetCurrentState() as MountAsPassenger).SetDriver(driver);
                }
                else
                {
                    currentState.OnRefresh(null);
                }
            }
        }

        private void TransOutMount()
        {
            if (this.fsm != null)
            {
                // Does nothing unless the current state is the passenger state; setting its out
                // condition and updating once with 0 lets it leave that state right away.
                MountAsPassenger mountFsm = this.fsm.GetCurrentState() as MountAsPassenger;
                if (mountFsm != null)
                {
                    mountFsm.SetOutCondition();
                    this.fsm.Update(0f);
                }
            }
        }
    }
}
