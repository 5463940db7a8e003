/*
 * Runs a skill while the entity's state machine is in the UseSkill state. On enable it takes the
 * skill and command left as user data on the parent machine and clears that data; it fails at once
 * if no skill is known. Animation events then drive the skill. Action begin and end are guarded so
 * each fires once, and hits, missiles, moves and camera shakes are forwarded. A combo event hands
 * the skill and command to the ComboCheck state, again through user data. The state never times
 * out; it ends only through FinishTransition.
 */
using System;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    public class UseSkill : TransitionState
    {
        protected Skill m_skill = null;
        protected Character m_character = null;

        protected float m_start;
        /// <summary>
        /// 0 before the action begins, 1 after ActionBegin, 2 after ActionEnd; stops repeated
        /// animation events from starting or ending the skill twice.
        /// </summary>
        protected int m_eventGuard = 0;

        protected Character character
        {
            get
            {
                // Cast once and cached; it stays null when the host is not a Character, so later
                // calls try the cast again.
                if (m_character == null)
                {
                    m_character = m_host as Character;
                }
                return m_character;
            }
        }

        public uint skillInstanceId { get { return (m_skill != null) ? m_skill.instId : 0; } }
        public SkillProtoClient skillProto { get { return (m_skill != null) ? m_skill.skillDef : null; } }

        public UseSkill(PelroTo.EntityState id, PelroTo.EntityState dest) : base(id, dest)
        {
        }

        public UseSkill() : base(PelroTo.EntityState.UseSkill, PelroTo.EntityState._Begin)
        { }

        protected override bool OnEnable()
        {
            m_eventGuard = 0;
            // The data is taken and then cleared, so a later entry does not reuse the same
            // command. Without data, m_skill keeps its current value, which is null after
            // OnDisable.
            SKillCmdData data = base.GetParent().GetUserData() as SKillCmdData;
            if (data != null)
            {
                m_skill = data.m_skill;
                m_cmd = data.m_cmd;
                m_skill.ResetCurrFsmTime();
                base.GetParent().SetUserData(null);
                this.SetDestState(PelroTo.EntityState._Begin);
                sendMsg = true;
            }

            if (m_skill == null)
            {
                // Without a skill the state hands over at once and reports that enabling failed.
                FinishTransition();
                return false;
            }
            else
                return true;
        }

        protected override void OnDisable()
        {
            int levelUp = 0;
			// For a skill whose Misc is 5, MiscP1 is passed to the local player's skills.UseSkill.
			// It is read here because m_skill is cleared below.
			if (m_skill != null && m_skill.skillDef != null && m_skill.skillDef.m_baseData != null) {
				if(m_skill.skillDef.m_baseData.Misc == 5)
                    levelUp = m_skill.skillDef.m_baseData.MiscP1;
			}

            m_eventGuard = 0;
            m_skill = null;

			if(m_host.IsLocal() == true && levelUp != 0)
				LPersistentData.localPlayer.skills.UseSkill((uint)levelUp, false);
        }

        protected override float GetTransitionTime()
        {
            // Never ends by time; the state ends only through FinishTransition.
            return float.MaxValue;
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
            m_skill = null;
        }

        protected bool sendMsg = true;
        public override void OnAnimEvent_ActionBegin()
        {
            if (m_eventGuard <= 0)
            {
                m_eventGuard = 1;
                if (m_skill != null)
                {
                    // During a Sprint the guard drops back to 0 and OnBegin is skipped, so the
                    // next ActionBegin is handled again.
                    if (m_skill.currState != null && m_skill.currState is PelnoTra.Sprint)
                    {
                        m_eventGuard = 0;
                    }
                    else
                    {
                        m_skill.OnBegin();
                    }

                    // sendMsg stays true only for skills whose ChargeAction is the empty string.
                    if (m_skill.skillDef.m_baseData.ChargeAction == "")
                    {
                        sendMsg = true;
                    }
                    else
                    {
                        sendMsg = false;
                    }
                }
            }
        }

        public override void OnAnimEvent_ActionEnd()
        {
            if (m_eventGuard != 2)
            {
                m_eventGuard = 2;
                if (m_skill != null)
                {
                    // Same Sprint rule as in ActionBegin: OnEnd is skipped and the guard resets.
                    if (m_skill.currState != null && m_skill.currState is PelnoTra.Sprint)
                    {
                        m_eventGuard = 0;
                    }
                    else
                    {
                        m_skill.OnEnd();
                    }
                }
            }
        }

        public override void OnAnimEvent_CameraShake()
        {
            if (m_skill != null)
            {
                m_skill.OnCameraShake();
            }
        }

        public override void OnAnimEvent_Hit(int index)
        {
            if(m_skill != null)
            {
                if (sendMsg == true)
                {
                    sendMsg = false;
                }
                m_skill.OnHit(index);
            }
        }

        public override void OnAnimEvent_Missile(int index)
        {
            if (m_skill != null)
            {
                m_skill.OnMissile(index);
            }
        }

        public override void OnAnimEvent_SetComboState()
        {
            if (m_skill != null)
            {
                // The destination is set before finishing, so the machine moves to ComboCheck
                // instead of _Begin. The new user data is what that state reads, as OnEnable does
                // here.
                this.SetDestState(PelroTo.EntityState.ComboCheck);

                SKillCmdData newData = new SKillCmdData();
                newData.m_skill = m_skill;
                newData.m_cmd = m_cmd;
                base.GetParent().SetUserData(newData);
                FinishTransition();
            }
        }

        public override void OnAnimEvent_MoveBegin()
        {
            if (m_skill != null)
            {
                m_skill.OnMoveBegin();
                sendMsg = false;
            }
        }

        public override void OnAnimEvent_MoveEnd()
        {
            if (m_skill != null)
            {
                m_skill.OnMoveEnd();
            }
        }

        public override void FinishTransition()
        {
            if(sendMsg == true)
            {
                sendMsg = false;
            }
            
            m_transTime = 0;
            Common.FSM<uint> fsm = base.GetParent();
            // When called outside the machine's own update, it pumps Update(0) until no goal state
            // is pending, so the switch happens immediately.
            if (fsm.IsUpdating() == false)
            {
                do
                {
                    fsm.Update(0);
                } while (fsm.GetGoalState() != null);
            }
        }
    }
} // namespace PelnoTra
