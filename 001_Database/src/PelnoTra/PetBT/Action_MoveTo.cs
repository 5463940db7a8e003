/*
 * A behaviour-tree leaf that walks a pet toward the Blackboard's moveTarget, either following its
 * host or chasing a combat target. The precondition CalBattleCurPos picks the goal point and stop
 * radius and writes them into m_curTargetPosition and the Blackboard. DoEnter stops whatever the
 * controller is running and issues the move. DoExecute re-runs the same check every tick and
 * finishes once it fails; otherwise it uses CheckReplan to decide whether to send a fresh path.
 * Instance fields carry the goal and the target's drift between ticks, so each tick builds on the
 * one before.
 */
using System;
using BehaviorTree;
using PelroTo;
using UnityEngine;
using Common;

namespace PelnoTra.PetBT
{
    internal class Action_MoveTo : NodeTerminal
    {
        /// <summary>
        /// Goal point chosen by the last CalBattleCurPos call. It is also passed by ref to the
        /// owner's Action_MoveTo, which may write to it.
        /// </summary>
        private Vector3 m_curTargetPosition = Vector3.zero;
        /// <summary>
        /// Target's drift from m_targetBeforePos as measured on the previous CheckReplan call;
        /// comparing it with the current drift tells whether the target is still moving.
        /// </summary>
        private float m_beforTargetselfDis = 0f;
        /// <summary>
        /// Where the target stood at the last path request, or when it was first tracked;
        /// CheckReplan measures drift from here.
        /// </summary>
        private Vector3 m_targetBeforePos = Vector3.zero;

        private Character m_moveToTarget;

        /// <summary>
        /// Smallest change in drift between two checks, in world units, for the target to count as
        /// moving.
        /// </summary>
        private const float m_notMoveLine = 0.02f;
        /// <summary>
        /// Share of the stop radius used when chasing a target other than the host; see
        /// MoveDistance.
        /// </summary>
        private const float m_chaseAttackTargetDisFactor = 0.8f;

        /// <summary>
        /// The owner must still be at least this far from its goal for a replan to happen.
        /// </summary>
        private float m_toTargetRePlanDisFactor = 1.5f;
        /// <summary>
        /// A replan happens only while the target has drifted no more than this from
        /// m_targetBeforePos.
        /// </summary>
        private float m_targetSelfRePlanDisFactor = 2f;

        public Action_MoveTo(Precondition pred = null, string name = "Action_MoveTo",
            params Node[] children)
            : base(pred, name, children)
        {
            // CalBattleCurPos becomes the gate only when the caller passes no precondition of its
            // own.
            if (pred == null)
            {
                pred = new FPrecondition(
                    (o) => { return CalBattleCurPos(o); },
                    "Precondition Action_MoveTo");
                this.SetPrecondition(pred);
            }
        }

        private bool CalBattleCurPos(Blackboard o)
        {
            if (o == null ||
                o.moveTarget == null ||
                o.owner.IsDeadOrSleep())
            {
                o.Erase_MoveMark();
                return false;
            }

            // While the current tick scene is in either loading state the pet must not move, so
            // the check fails and the move mark is cleared.
            Common.GameManager.IGameScene scene = GameSceneManager.sharedInstance.GetCurrentTickScene();
            if (scene != null)
            {
                Common.GameManager.IGameState state = scene.GetCurrentState();
                if (state != null)
                {
                    GameStateBase profileState = state as GameStateBase;
                    if (profileState != null)
                    {

                        if (profileState.GetStateId() == GameStateId.SceneLoading
                            || profileState.GetStateId() == GameStateId.SameResSceneLoading)
                        {
                            //切换图时不能移动
                            o.Erase_MoveMark();
                            return false;
                        }
                    }

                }
            }

            bool result = false;
            if (o.moveTarget != null && o.moveTarget.transform != null)
            {

                // IsMoveToHost is true only when the move target is the host and no attack target
                // is set. Each branch also writes m_curTargetPosition.
                if (o.IsMoveToHost)
                {
                    result = CheckCharseAfterHostDisEnough(o);
                }
                else
                {
                    result = CheckCharseAfterCombatTargetDisEnough(o);
                }
            }
            // Both the goal and the pet's own position must be walkable, and the pet must have
            // none of PFSM_Dead, PFSM_Sleep or PFSM_Deprivation. moveMark must also still be set;
            // the branches above set it through SetMoveTo or directly.
            result = result && o.owner != null
                && o.owner.scene != null
                && o.owner.transform != null
                && !o.owner.scene.navigator.IsBlocked(m_curTargetPosition)
                && !o.owner.scene.navigator.IsBlocked(o.owner.position)
                && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState()
                && o.moveMark;
            // On failure both the mark and the move target are dropped, so later evaluations fail
            // at the first check until something writes a new move target.
            if (!result)
            {
                o.Erase_MoveMark();
                o.Erase_MoveTo();
            }
            return result;
        }
        /// <summary>
        /// Set when the pet last moved toward its spot because the host was too close, and cleared
        /// after a long-distance catch-up. While it is set, being in the Move state no longer keeps
        /// the pet trailing the host.
        /// </summary>
        bool moveFar = false;

        /// <summary>
        /// Chooses the follow move from the flat XZ distance between pet and host. Take
        /// MinReplanDistance 2, bodyRadius 0.5 and MaxReplanDistance 10. At dis 1, which is under
        /// MinDistancs 2.5, the pet walks to its target with radius realInterval - 2.5 (clamped to
        /// 0) and moveFar is set. At dis 12 it heads for the host with radius 2.5 and moveFar is
        /// cleared. At dis 6 while idle no case matches and the result is false.
        /// </summary>
        private bool CheckCharseAfterHostDisEnough(Blackboard o)
        {
            bool charge = false;
            if (o.owner.transform != null && o.owner.hostEntity != null)
            {
                if ( o.owner.hostEntity != null)
                {
                    Vector3 target = o.owner.hostEntity.position;
                    if (o.owner.posIndexId != -1 && o.owner.hostEntity != null && o.owner.scene != null && o.owner.scene.navigator != null)
                    {
                        // A pet with a position index aims for GetMovePos instead of the host's
                        // position. If that spot is blocked it falls back to the host position;
                        // otherwise the pet takes the host's facing.
                        target = o.owner.GetMovePos();

                        if (o.owner.scene.navigator.IsBlocked(target))
                        {
                            target = o.owner.hostEntity.position;
                        }
                        else
                        {
                            // 宝宝的朝向应该跟主人一致
                            o.owner.facing = o.owner.hostEntity.facing;
                        }
                    }

                    Vector2 a = MathLib.ToVector2_XOZ(o.owner.transform.position );
                    Vector2 b = MathLib.ToVector2_XOZ(o.owner.hostEntity.transform.position);
                    float dis = (a - b).magnitude;
                    // A zero goal is treated as having no position and gives no move.
                    if (target == Vector3.zero)
                    {
                        return charge;
                    }
                    if (dis < o.MinDistancs)
                    {
                        charge = SetMoveTo(o, target, (o.owner.realInterval - o.MinDistancs));
                        moveFar = true;
                    }
                    else if (!moveFar && o.owner.fsm.GetCurrentState().GetId() == (uint)EntityState.Move)
                    {
                        // While the pet is already in the Move state and moveFar is not set, it
                        // keeps heading for the host with radius MinDistancs, whatever the
                        // distance.
                        charge = SetMoveTo(o, o.owner.hostEntity.position, o.MinDistancs);
                    }
                    else if (dis > o.MaxReplanDistance)
                    {
                        charge = SetMoveTo(o, o.owner.hostEntity.position, o.MinDistancs);
                        moveFar = false;
                    }
                }
            }
            return charge;
        }

        /// <summary>
        /// Records the goal and stop radius, and does so even when the owner cannot move. The
        /// result only reports whether the owner can enter the Move state.
        /// </summary>
        private bool SetMoveTo(Blackboard o, Vector3 targetPos, float radius)
        {
            o.Write_MoveMark();
            m_curTargetPosition = targetPos;
            o.Write_RadiusDistance(radius);
            if (o.owner.IsTransAble((uint)EntityState.Move))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Idle gives the wider MaxReplanDistance radius, Move gives the narrower
        /// MinReplanDistance, and any other state gives 0; isNear is always set to false. Without a
        /// host, or with the owner dead or asleep, the method clears the move mark and returns 0.
        /// </summary>
        private float CalRadiusDistance(Blackboard o, out bool isNear)
        {
            float radius = 0;
            isNear = false;

            if (o.owner.hostEntity != null && !o.owner.IsDeadOrSleep())
            {
                EntityFSM hostFSM = o.owner.hostEntity.fsm;
                EntityFSM fsm = o.owner.fsm;
                if (hostFSM != null && fsm != null && o.owner.hostEntity.transform != null)
                {
                    PelroTo.EntityFState hostState = hostFSM.GetCurrentState();
                    PelroTo.EntityFState state = fsm.GetCurrentState();
                    if (state.GetId() == (uint)EntityState.Idle)
                    {
                        radius = o.MaxReplanDistance;
                    }
                    else if (state.GetId() == (uint)EntityState.Move)
                    {
                        radius = o.MinReplanDistance;
                    }
                }
            }
            else
            {
                o.Erase_MoveMark();
            }
            return radius;
        }

        /// <summary>
        /// Compares squared XZ distances, which avoids a square root. With radiusDistance 3 and the
        /// target 4 away, 9 &lt; 16, so the pet should chase. At 2 away it is already in range and
        /// the result is false, which makes DoExecute finish.
        /// </summary>
        private bool CheckCharseAfterCombatTargetDisEnough(Blackboard o)
        {
            bool charge = false;
            o.Write_MoveMark();
            m_curTargetPosition = o.moveTarget.position;
            Vector2 a = MathLib.ToVector2_XOZ(o.owner.transform.position);
            Vector2 b = MathLib.ToVector2_XOZ(ref m_curTargetPosition);
            float dis = (a - b).sqrMagnitude;
            if (m_curTargetPosition != Vector3.zero && Mathf.Pow(o.radiusDistance, 2) < dis)
            {
                o.Write_MoveMark();
                if (o.owner.IsTransAble((uint)EntityState.Move))
                {
                    charge = true;
                }
            }
            return charge;
        }

        /// <summary>
        /// Host-follow keeps the full radius, while a chase uses 80% of it so the pet stops inside
        /// the range it was given. For example, a radius of 5 becomes 4.
        /// </summary>
        private float MoveDistance(Blackboard o, float preDis)
        {
            float curDis = preDis;
            if (o != null && !o.IsMoveToHost)
            {
                curDis *= m_chaseAttackTargetDisFactor;
            }
            return curDis;
        }

        /// <summary>
        /// Returns true when no replan is needed, and a new target resets the reference position. A
        /// replan (false) needs three things: the owner at least 1.5 from its goal, the target
        /// within 2 of where it stood at the last request, and its drift changed by more than 0.02
        /// since the previous call. Drift of 0.9 then 1.0 differs by 0.1, so with the owner 3 away
        /// the path is refreshed.
        /// </summary>
        private bool CheckReplan(Character owner, Character target)
        {
            bool noReplan = false;
            if (m_targetBeforePos == Vector3.zero)
            {
                m_targetBeforePos = target.position;
            }
            if (m_moveToTarget == null || m_moveToTarget != target)
            {
                m_moveToTarget = target;
                m_targetBeforePos = target.position;
            }
            float curDis = owner.GetDistance2d(m_curTargetPosition);
            float beTargetDis = target.GetDistance2d(m_targetBeforePos);
            if (curDis >= m_toTargetRePlanDisFactor
                && beTargetDis <= m_targetSelfRePlanDisFactor
                && Math.Abs(m_beforTargetselfDis - beTargetDis) > m_notMoveLine)
            {
                noReplan = false;
            }
            else
            {
                noReplan = true;
            }
            // Stored on every call, whether or not a replan happens, so the next call compares
            // against this tick's drift.
            m_beforTargetselfDis = beTargetDis;
            return noReplan;
        }

        private bool PetReplanPath(Character owner, ActionCmdController ctrl, Vector3 target, float error)
        {
            if (owner != null && owner.scene != null)
            {
                Navigator navigator = owner.scene.navigator;
                if (navigator != null)
                {
                    // Nothing is issued toward a blocked point, or when the owner cannot run the
                    // MoveTo action. The result tells whether a move was sent.
                    bool isBlock = navigator.IsBlocked(ref target);
                    if (!isBlock && owner.IsActionEnable(ActionCmdId.MoveTo))
                    {
                        // The controller queue is cleared and any running action stopped before
                        // the new move is issued.
                        ctrl.Clear();
                        if (!isBlock)
                        {
                            if (ctrl.IsActionExecuting())
                            {
                                ctrl.StopAction();
                            }
                            owner.Action_MoveTo(target, error, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected override void DoEnter(object input)
        {
            // Acts only when the owner can Move. The goal and radius come from the preceding
            // CalBattleCurPos call, and a chase radius is scaled by MoveDistance.
            Blackboard o = input as Blackboard;
            ActionCmdController ctrl = o.controller;
            Pet owner = o.owner;
            if (owner != null
                && owner.transform != null && owner.scene != null && ctrl != null)
            {
                if (owner.IsActionEnable(ActionCmdId.Move))
                {
                    ctrl.Clear();

                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }

                    if (o.moveTarget != null
                        && !owner.scene.navigator.IsBlocked(m_curTargetPosition)
                        && !owner.scene.navigator.IsBlocked(owner.position))
                    {
                        owner.Action_MoveTo(m_curTargetPosition, MoveDistance(o, o.radiusDistance), ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                        // Records which target this move was issued for.
                        o.Write_PrevTarget(o.moveTarget);
                    }
                }
            }
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard o = input as Blackboard;
            ActionCmdController ctrl = o.controller;
            Pet owner = o.owner;
            bool result = false;
            Character target = o.moveTarget;
            if (target != null
                && ctrl != null
                && owner != null
                && owner.transform != null
                && target.transform != null)
            {
                // The precondition is re-run every tick, and the node finishes once it fails. The
                // call also refreshes m_curTargetPosition, which a chase replan then heads for.
                result = !CalBattleCurPos(o);

                if (!CheckReplan(owner, target) && !result)
                {
                    // Moving the reference to the target's current position restarts the drift
                    // measure from the point of this request.
                    m_targetBeforePos = target.position;
                    PetReplanPath(owner, o.controller, m_curTargetPosition,
                        MoveDistance(o, o.radiusDistance));
                }
            }

            return result ? RunningStatus.Finish : RunningStatus.Executing;
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            Blackboard o = input as Blackboard;
            // Leaving the node, with any exit status, drops the move mark.
            o.Erase_MoveMark();
        }
    }

}
