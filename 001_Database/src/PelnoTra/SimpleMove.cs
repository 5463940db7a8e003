/*
 * Moves an entity toward the destination in its SimpleMove command each update, snapping it to
 * terrain height and scaling the run animation by move speed. OnUpdate reads the start, the
 * destination and a reset flag from the command and steps along the normalized direction. On
 * overshoot it stores the extra distance, so queued moving commands can consume it in the same
 * frame. CheckTransImp returns Idle once movement is refused or the command is no longer
 * SimpleMove. OnDisable restores animation culling and may turn the host.
 */
using UnityEngine;
using System;
using PelroTo;
using Database;
using Common;

namespace PelnoTra
{
	public class SimpleMove : EntityFState
	{
		#region Attribute & Const Data
		/// <summary>
		/// Speeds above this are not stepped; OnUpdate instead places the host on the ground at the
		/// destination.
		/// </summary>
		private const float MaxMoveSpeed = 100f;
        private const float SentMsgTime_Threshold = 0.3f; //server interval
        /// <summary>
        /// Divisor that turns move speed into an animation speed multiplier.
        /// </summary>
        private float BaseAnimSpeed = 3.75f;

        protected float m_runSpeed = 10;

        private float m_lastSentTime = 0;

        private Vector2 m_lastSyncDir = Vector2.zero;
        private Vector2 m_moveDestPos = Vector2.zero;

		private ActionCmdId m_cmdType;
		private Character m_character;
        protected Character character
        {
            get
            {
                if (null == m_character)
                {
                    m_character = m_host as Character;
                }
                return m_character;
            }
        }
        /// <summary>
        /// Reading returns the stored overshoot and clears it, so each leftover distance is added
        /// to exactly one step.
        /// </summary>
        private float lastError
        {
            get
            {
                float temp = m_lastError;
                m_lastError = 0;
                return temp;
            }
            set
            {
                m_lastError = value;
            }
        }
        private bool m_canMove;
        private float m_lastError;
        private const float BlockCellEpsilon = 0.01f;
		

		// Use this for initialization
		public SimpleMove() : base(EntityState.SimpleMove)
		{
		}

        public float moveSpeed
        {
            get { return m_runSpeed; }
        }

        /// <summary>
        /// Third value read from the move command. When it is 1, OnDisable turns the host to face
        /// its grandparent transform's forward direction.
        /// </summary>
        private uint m_resetFlag = 0;
        #endregion

        #region Abstracted functions
        protected const string Anim_Run = "run";
        protected const string Anim_Walk = "walk";

        protected virtual void OnSelectAnimation()
        {
            m_host.Play(Anim_Run, WrapMode.Loop, true, 0.2f);
        }

        #endregion

        #region FState interface
        protected override bool OnEnable()
        {
            OnSelectAnimation();
            if (m_host.animation != null)
            {
                // Culling by renderers is used only while moving; OnDisable sets AlwaysAnimate
                // again.
                m_host.animation.cullingType = AnimationCullingType.BasedOnRenderers;
            }
            
            // syn dir
            m_lastSyncDir = Vector2.zero;
            m_lastSentTime = 0f;
            return true;
        }
		
		protected override void OnRefresh()
		{
			
		}
		
		protected override void OnDisable()
        {
            m_cmd = null;
            m_cmdType = ActionCmdId.UnDefine;
            m_lastError = 0;
            m_lastMoveDir = Vector2.zero;

            if (m_host.animation != null)
            {
                m_host.animation.cullingType = AnimationCullingType.AlwaysAnimate;
            }

            Entity _Entity = m_host;
            if (m_resetFlag == 1 && _Entity.transform.parent != null && _Entity.transform.parent.parent != null)
            {
                Vector3 targetPosition = _Entity.transform.parent.parent.position + _Entity.transform.parent.parent.forward;
                _Entity.LookAtPosition(targetPosition);
            } 
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
		{
			m_cmd = null;
			m_cmdType = ActionCmdId.UnDefine;
		}

        protected override bool OnUpdate(float dt)
        {
            m_canMove = CanMove();
            if (m_canMove == false)
            {
                return false;
            }

            // Loops only to apply leftover overshoot to following moving commands within one
            // frame; each pass after the first uses a dt of 0.
            while (true)
            {
                bool hasTargetPos1 = false; //本次移动是否有目标点
                Vector2 moveDir = Vector2.zero;
                Vector2 moveDestPosition = Vector2.zero;
                Vector2 currPosition = m_host.position2d;
                // Once the controller has moved on (a stop on arrival), the command is no longer a move to read.
                if (m_cmd != null && (ActionCmdId)m_cmd.id == ActionCmdId.SimpleMove)
                {
                    m_cmdType = (ActionCmdId)m_cmd.id;
                    using (var reader = m_cmd.CreateReader())
                    {
                        Vector2 pos1 = reader.Read<Vector2>();
                        moveDestPosition = reader.Read<Vector2>();
                        m_resetFlag = reader.Read<uint>();
                        m_moveDestPos = moveDestPosition;
                        this.m_host.SetTargetPosition(moveDestPosition);
                        hasTargetPos1 = true;


                        moveDir = moveDestPosition - pos1;
                        float sqrMagnitude = moveDir.sqrMagnitude;
                        // A zero-length move or an out-of-range speed ends movement. The host is
                        // grounded at the destination and m_canMove is cleared, so CheckTransImp
                        // returns Idle.
                        if (sqrMagnitude < 0.00001f || this.m_runSpeed > MaxMoveSpeed)
                        {
                            this.m_host.RayCastToGroundXOZ(moveDestPosition);
                            m_canMove = false;
                            return false;
                        }
                        // Normalizes the direction; the sqrMagnitude check above keeps the divisor
                        // away from zero.
                        float d = 1f / Mathf.Sqrt(sqrMagnitude);
                        moveDir.x *= d;
                        moveDir.y *= d;
                    }
                }
                else
                {
                    return false;
                }

                OnSyncMoveSpeedAnim(); //同步动作速度

                // Example: a speed of 10, a dt of 0.1 and no leftover give a step of 1. With the
                // destination 0.4 away, the dot product is negative, so the host is put on the
                // destination and 0.6 is kept in m_lastError.
                float totalMoveDistance = m_runSpeed * dt + lastError;
                Vector2 targetPosition = currPosition + moveDir * totalMoveDistance;
                Vector2 errDir = moveDestPosition - targetPosition;
                float product = Vector2.Dot(moveDir, errDir);
                if (!hasTargetPos1 || product >= 0)
                {
                    m_host.transform.position = BaseScene.GetTerrainPosition(targetPosition.x, targetPosition.y);
                }
                else if (product < 0)
                {
                    m_lastError = errDir.magnitude;
                    this.m_host.transform.position = BaseScene.GetTerrainPosition(moveDestPosition.x, moveDestPosition.y);
                }

                //抽帧处理, 有时候移动会卡顿, 这是因为客户端每次update都会发送SimpleMove指令, 当指令多时客户端只处理最后一次.
                if (m_lastError == 0f || m_host.actionCmdController.imp.GetCmdNum() <= 0 || !NetCmd.IsMovingAction(m_host.actionCmdController.imp.GetCurrent().m_cmd))
                {
                    break;
                }
                dt = 0f;
                m_host.actionCmdController.Update(0f);
            }
            return true;
        }

        protected float m_lastSyncDuration;
        protected virtual void OnSyncMoveSpeedAnim()
        {
            if (character != null)
            {
                if(m_host != null && (character.props != null))
                {
                    // Run speed is read from the battle property on every update, so speed changes
                    // apply on the next step.
                    m_runSpeed = character.props.GetBattleProp(AllBattleProp.PriProp_MoveSpeed);
                    if(BaseAnimSpeed == 0)
                    {
                        if(character is Pet)
                        {
                            BaseAnimSpeed = 10;
                        }
                        else
                        {
                            BaseAnimSpeed = character.props.GetBaseProp<float>(RolebaseAttribute.BaseMoveSpeed);
                        }
                    }

                    // Offline, a zero move speed is replaced in the properties by BaseAnimSpeed;
                    // m_runSpeed itself stays 0 until the next read.
                    if (Global.OffLineMode)
                    {
                        if (m_runSpeed == 0)
                        {
                            character.props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, BaseAnimSpeed);
                        }
                    }
                }

			    // Example: a move speed of 7.5 over the base of 3.75 plays the run clip at twice
			    // its speed, before the character's move animation scale is applied.
			    float animSpeed = m_runSpeed / BaseAnimSpeed;
                if (m_host.animation != null)
                    m_host.animation.SetCurrentSpeed(animSpeed*character.GetCurrentMoveAnimSpeedScale());
                
            }
        }

		protected override uint CheckTransImp(float dt)
		{
			ActionCmdId cmdId = (ActionCmdId)m_cmd.id;
			if(m_canMove == false || cmdId != ActionCmdId.SimpleMove)
			{
				return (uint)EntityState.Idle;
			}
			
			return m_id;
		}
        #endregion

        /// <summary>
        /// Accepts every destination state.
        /// </summary>
        public override bool IsTransAble(uint dest)
        {
            bool result = true;

            return result;
        }

        /// <summary>
        /// Asks the character whether it may enter SimpleMove; a refusal ends OnUpdate and makes
        /// CheckTransImp return Idle.
        /// </summary>
        private bool CanMove()
        {
            return character.IsTransAble(EntityState.SimpleMove);
        }

        private Vector2 m_lastMoveDir = Vector2.zero;
    }
}
