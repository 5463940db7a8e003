/*
 * Physics state for an entity standing on the ground. Entering snaps the entity's height to the
 * terrain when a height is available. Each update passes the current action command to the
 * entity's FSM as a transition to the state mapped from it. CheckTransImp always returns OnGround,
 * so this state never asks to change by itself.
 */
using UnityEngine;
using Common;
using Database;
using PelnoTra;

namespace PelroTo
{
    public class PhxState_OnGround : FSMState<PhysicsState>
    {
        Entity m_host = null;
        public PhxState_OnGround(Entity host)
            : base(PhysicsState.OnGround)
        {
            m_host = host;
        }

        protected override bool OnEnter()
        {
            if (m_host != null && m_host.body != null)
            {
                Vector3 pos = m_host.transform.position;
                float y = pos.y;
                // When no terrain height is found, the position is left unchanged.
                if (BaseScene.GetHeightOnTerrain(pos.x, pos.z, out y))
                    m_host.transform.position = new Vector3(pos.x, y, pos.z);
            }
            return true;
        }

        protected override void OnExit()
        {

        }

        protected override bool OnUpdate(float dt)
        {
            if (m_host != null && m_host.actionCmdController != null)
            {
                var cmd = m_host.actionCmdController.GetCmd();
                var cmdId = (ActionCmdId)cmd.id;
                if (cmdId != 0 || cmdId == ActionCmdId.NoAction)
                {
                    EntityState state = ActionCmdIdToState.GetTargetState((ActionCmdId)cmd.id);
                    // TryTransTo applies the FSM's own rules, and a refused transition is simply
                    // ignored here.
                    m_host.fsm.TryTransTo(state, cmd);
                }
            }
            return true;
        }

        protected override bool OnInit(object param)
        {
            return true;
        }

        
        protected override PhysicsState CheckTransImp(float dt)
        {
            return PhysicsState.OnGround;
        }
    }
}
