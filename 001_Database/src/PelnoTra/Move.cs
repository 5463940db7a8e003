using System.Collections.Generic;
using UnityEngine;
using PelroTo;


namespace PelnoTra
{
    /// <summary>
    /// Handles MoveTo (a target point) and Move (a direction) commands, with obstacle clipping and
    /// server position sync for the local entity.
    /// </summary>
    public class Move : EntityFState
    {
        private float BaseAnimSpeed = 0f;         // move动画的基础速度
        private const float MaxMoveSpeed = 100f;  // 最大移动速度
        private const float SentMsgTime_Threshold = 0.3f;// 发送move消息的时间阈值
        private const float BlockCellEpsilon = 0.01f;

        protected const string Anim_Run = "run";
        protected const string Anim_Walk = "walk";

        private float m_lastSentTime = 0f;
        private PelroTo.ActionCmdId m_cmdType = PelroTo.ActionCmdId.UnDefine;

        private Character m_character = null;
        protected Character character
        {
            get
            {
                if (m_character == null)
                {
                    m_character = m_host as Character;
                }
                return m_character;
            }
        }
        protected Dictionary<uint, string> vfxName = new Dictionary<uint, string>();
        /// <summary>
        /// Overwritten each frame from the move-speed battle property.
        /// </summary>
        protected float m_runSpeed = 10f;           // m_host不为null的时候会使用角色属性表中的角色移动速度进行覆盖
        private bool m_canMove = false;
        private Vector2 m_lastSyncDir = Vector2.zero;
        private float m_lastError = 0f;
        private Vector2 m_lastMoveDir = Vector2.zero;
        int m_stepSFXID = -1;
        /// <summary>
        /// Reading returns the leftover distance and clears it, so an overshoot is added to only
        /// one later step.
        /// </summary>
        private float lastError
        {
            get { float temp = m_lastError; m_lastError = 0f; return temp; }
            set { m_lastError = value; }
        }
        public float moveSpeed { get { return m_runSpeed; } }
        public Move()
            : base(EntityState.Move)
        {
                
        }

        protected virtual void OnSelectAnimation()
        {
            m_host.Play(Anim_Run, AnimationManager.WrapMode.Loop, true, 0.2f, 1.0f, 0.0f);
            if (Singleton<GameSettingData>.Instance.GetLocalData(GameSettingData.GameSettingLocalSave.Player_SoundEffect, 1) == 1
                && m_host is LocalPlayer && !(m_host as LocalPlayer).mounted)
            {
                var id = SoundSystem.Instance.PlayAmbient("step_loop");
                if (id != -1)
                {
                    m_stepSFXID = id;
                }
            }
           
        }

        protected override void OnExit()
        {
            base.OnExit();
            ClearMoveVfx();
            StopStepSFX();
        }

        protected override bool OnEnable()
        {
            // 设置奔跑动作
            OnSelectAnimation();

            //取消裁减避免状态出现错误跳变
            if (m_host.animation != null)
            {
                m_host.animation.cullingType = AnimationCullingType.BasedOnRenderers;
            }

            m_lastSyncDir = Vector2.zero;
            m_lastSentTime = 0.0f;
            DoNetworkSync();
            return true;
        }

        protected override void OnRefresh()
        {
            DoNetworkSync();
        }

        protected override void OnDisable()
        {
            // Stop is not sent mid-jump, because the flight owns the position then.
            if (m_host != null && m_host.IsLocal())
            {
                if (!MapElement.TransferTrigger.isInJump)
                {
                    Network.Messages.U2GS_StopMove op = NetCmd.CreateMessage_StopMove(m_host.code, m_host.position2d);
                    Network.Networker.Instance.SendMessage(op);
                }
            }

            m_cmd = null;
            m_cmdType = PelroTo.ActionCmdId.UnDefine;
            m_lastError = 0f;
            m_lastMoveDir = Vector2.zero;

            //取消裁减
            if (m_host.animation != null)
            {
                m_host.animation.cullingType = AnimationCullingType.AlwaysAnimate;
            }
            ClearMoveVfx();      
            StopStepSFX();
        }
        public void StopStepSFX()
        {
            if (m_stepSFXID != -1 && m_host is LocalPlayer)
            {
                SoundSystem.Instance.StopChannel(m_stepSFXID);
                m_stepSFXID = -1;
            }
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
            m_cmd = null;
            m_cmdType = PelroTo.ActionCmdId.UnDefine;
            ClearMoveVfx();
            StopStepSFX();
        }

        protected override bool OnUpdate(float dt)
        {
            m_canMove = CanMove();
            if (!m_canMove)
            {
                return false;
            }

            // Loops so that distance left over at a MoveTo end point is spent on the next queued
            // move command in the same frame.
            while (true)
            {
                Vector2 moveDir = Vector2.zero;
                Vector2 destination = Vector2.zero;
                Vector2 pointingDir = Vector2.zero;
                
                Vector2 source = m_host.position2d; //XOZ

                bool calcEndPoint = false;
                if (null == m_cmd)
                {
                    return false;
                }

                switch ((PelroTo.ActionCmdId)m_cmd.id)
                {
                    case PelroTo.ActionCmdId.MoveTo:
                        {
                            if (MapElement.TransferTrigger.isInJump)
                            {
                                return false;
                            }

                            m_cmdType = PelroTo.ActionCmdId.MoveTo;
                            using (PelroTo.DataReader dataReader = m_cmd.CreateReader())
                            {
                                var p1 = dataReader.Read<Vector2>();
                                var p2 = dataReader.Read<Vector2>();
                                destination = p2;
                                m_host.SetTargetPosition(destination);

                                calcEndPoint = true;
                                moveDir = destination - p1;

                                pointingDir = moveDir;
                                float pointingDirSqrt = moveDir.sqrMagnitude;
                                // A zero-length path or a speed above 100 snaps the host to the
                                // ground at the destination and ends the move.
                                if (pointingDirSqrt < 0.00001f || m_runSpeed > MaxMoveSpeed)
                                {
                                    m_host.RayCastToGroundXOZ(destination);
                                    m_canMove = false;
                                    return false;
                                }
                                // Normalizes the direction; the check above keeps this from
                                // dividing by zero.
                                float value = 1.0f / Mathf.Sqrt(pointingDirSqrt);
                                moveDir.x *= value;
                                moveDir.y *= value;
                            }
                        } break;
                    case PelroTo.ActionCmdId.Move:
                        {
                            if (MapElement.TransferTrigger.isInJump)
                            {
                                return false;
                            }
                            m_cmdType = PelroTo.ActionCmdId.Move;
                            using (PelroTo.DataReader dataReader = m_cmd.CreateReader())
                            {
                                pointingDir = dataReader.Read<Vector2>();
                                // During BackStep the input direction is flipped, so the character
                                // faces and moves backwards.
                                if (m_host.pfsm.IsExistState((uint)EntityState.BackStep))
                                {
                                    pointingDir.Set(-pointingDir.x, -pointingDir.y);
                                }
                                m_host.SetDirection2d(pointingDir, true);
                                moveDir = pointingDir;
                            }
                        } break;
                    default:
                        return false;
                }
                // move
                {
                    OnSyncMoveSpeedAnim();
                    // Adds any leftover distance, which the getter then clears.
                    float dis = m_runSpeed * dt + lastError; //误差缓冲
                    Vector2 target = source + moveDir * dis;
                    Navigator navigator = m_host.scene.navigator;
                    Vector2 collisionDestination;
                    // Collision is only tested for the local entity; remote ones follow server
                    // commands.
                    if (m_host.IsLocal() && navigator.Raycast2d(source, target, out collisionDestination))
                    {
                        // Stops 0.01 short of the hit point; if that cell is still blocked, it
                        // backs off a tenth of a cell instead.
                        Vector2 newPos = collisionDestination - moveDir * BlockCellEpsilon;
                        m_host.RayCastToGroundXOZ(newPos);

                        if (navigator.IsBlocked(m_host.position2d))
                        {
                            newPos = collisionDestination - moveDir * navigator.cellSize * 0.1f;
                            m_host.RayCastToGroundXOZ(newPos);
                        }
                    }
                    else
                    {
                        Vector2 pointVec = destination - target;
                        float dotV = Vector2.Dot(pointingDir, pointVec);

                        // A dot product at or below zero means the target was passed, so the host
                        // lands on the destination and the overshoot is saved.
                        if (!calcEndPoint || dotV >= 0.001f)
                        {
                            m_host.transform.position = BaseScene.GetTerrainPosition(target.x, target.y);
                        }
                        else if (dotV < 0.001f)
                        {
                            //誤差
                            m_lastError = pointVec.magnitude;
                            m_host.transform.position = BaseScene.GetTerrainPosition(destination.x, destination.y);
                        }
                    }

                    // With overshoot left over and another move queued, the controller is advanced
                    // with zero time and the loop repeats.
                    if (m_lastError != 0f && m_host.actionCmdController.imp.GetCmdNum() > 0 && NetCmd.IsMovingAction(m_host.actionCmdController.imp.GetCurrent().m_cmd))
                    {
                        dt = 0f;
                        m_host.actionCmdController.Update(0f);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (m_host is LocalPlayer)
            {
                (m_host as LocalPlayer).CheckBossView();
            }

            return true;
        }

        protected override uint CheckTransImp(float dt)
        {
            // Reads m_cmd.id without a null check.
            PelroTo.ActionCmdId cmdid = (PelroTo.ActionCmdId)m_cmd.id;
            if (!m_canMove || (cmdid != PelroTo.ActionCmdId.Move
                && cmdid != PelroTo.ActionCmdId.MoveTo))
            {
                return (uint)EntityState.Idle;
            }
            return m_id;
        }

        protected void DoNetworkSync()
        {
            if (!m_host.IsLocal() || m_cmd == null)
            {
                return;
            }

            switch ((PelroTo.ActionCmdId)m_cmd.id)
            {
                case PelroTo.ActionCmdId.UnDefine:
                    break;
                case PelroTo.ActionCmdId.MoveTo:
                    {
                        m_lastSyncDir = Vector2.zero;
                        m_lastSentTime = 0f;
                        using (PelroTo.DataReader dataReader = m_cmd.CreateReader())
                        {
                            var target = dataReader.Read<Vector2>();
                        }
                    }
                    break;
                case PelroTo.ActionCmdId.Move:
                    {
                        if (MapElement.TransferTrigger.isInJump)
                        {
                            return;
                        }

                        using (PelroTo.DataReader dataReader = m_cmd.CreateReader())
                        {
                            Vector2 dir = dataReader.Read<Vector2>();
                            // A resend happens every 0.3 s, or when the direction turns by pi/8
                            // (0.3927 rad) or more.
                            float deltaTime = Time.time - m_lastSentTime; // 距离上次发送消息的间隔
                            // The dot product is not clamped before Acos; with the initial zero
                            // direction it gives pi/2, which forces a send.
                            float lastAngel = Mathf.Acos(Vector2.Dot(m_lastSyncDir, dir));
                            if ((deltaTime > SentMsgTime_Threshold) || MathLib.NormalizeRadian(lastAngel) >= 0.3926991f)
                            {
                                Vector2 beginPos = MathLib.ToVector2_XOZ(m_host.transform.position);
                                // Sends a point two send-intervals ahead: at speed 10, 6 units.
                                Vector2 endPos = beginPos + dir * m_runSpeed * SentMsgTime_Threshold * 2f;
                                Vector2 crossPoint = Vector2.zero;
                                if (m_host.IsLocal())
                                {
                                    bool canSend = true;
                                    Navigator nav = m_host.scene.navigator;
                                    if (m_host.scene.navigator.Raycast2d(beginPos, endPos, out crossPoint))
                                    {
                                        // A blocked path is trimmed to just before the hit point;
                                        // it is not sent if the end is blocked or no cell would be
                                        // crossed.
                                        Vector2 tmpEnd = crossPoint - dir * Mathf.Min(m_runSpeed, nav.cellSize * 1f); //误差缓冲
                                        if (!nav.IsBlocked(endPos) && nav.GetCellIndex(beginPos) != nav.GetCellIndex(tmpEnd))
                                        {
                                            endPos = tmpEnd;
                                        }
                                        else
                                            canSend = false;
                                    }
                                    if (canSend)
                                    {
                                        NetCmd.SendMessage_MoveTo(m_host.code, beginPos, endPos);
                                        m_lastSyncDir = dir;
                                        m_lastSentTime = Time.time;
                                    }
                                }
                            }
                        }
                    }
                    break;
                default: return;
            }
        }

        protected virtual void OnSyncMoveSpeedAnim()
        {
            Character sh = character;
            if (sh != null)
            {
                if (m_host != null && sh.props != null)
                {
                    m_runSpeed = sh.props.GetBattleProp(AllBattleProp.PriProp_MoveSpeed);
                    if (BaseAnimSpeed == 0f)
                    {
                        if (sh is Pet)
                        {
                            BaseAnimSpeed = 10f;
                        }
                        else
                        {
                            BaseAnimSpeed = sh.props.GetBaseProp<float>(RolebaseAttribute.BaseMoveSpeed);
                        }
                    }//BaseAnimSpeed为新角色做移动初始化，没有数据/Hz

                    // In offline mode a zero speed is seeded from the base speed.
                    if (Common.Global.OffLineMode && m_runSpeed == 0)
                    {
                        sh.props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, BaseAnimSpeed);
                    }
                }

                // Animation playback speed follows actual speed over base speed; at speed 15 on a
                // base of 10, it plays at 1.5.
                float aniScale = m_runSpeed / BaseAnimSpeed;

                if (m_host.animation != null)
                    m_host.animation.SetCurrentSpeed(aniScale * character.GetCurrentMoveAnimSpeedScale());
            }
        }

        public override bool IsTransAble(uint dest)
        {
            bool isAble = true;
            return isAble;
        }

        bool CanMove()
        {
            return m_host.IsLocal() || character.IsTransAble(EntityState.Move);
        }

        public void ClearMoveVfx()
        {
            foreach (var id in vfxName.Keys)
            {
                Singleton<VFXManager>.Instance.Unload(id);
            }
            vfxName.Clear();
        }

        /// <summary>
        /// Plays a looping VFX per name and slot pair only once, pruning entries whose effects are
        /// gone.
        /// </summary>
        public override void OnAnimEvent_PlayVFX(string name, string slot)
        {
            base.OnAnimEvent_PlayVFX(name, slot);
            Transform trans = SlotTool.FindSlotTransform(m_host.transModelInfoCacheRoot, slot);
            if (trans == null) trans = m_host.skin.root;
            string saveName = name + slot;
            bool bcreat = true;
            List<uint> temp = new List<uint>();
            foreach (var id in vfxName.Keys)
            {
                if (Singleton<VFXManager>.Instance.Get(id) == null)
                {
                    temp.Add(id);
                    continue;
                }
                if (vfxName[id] == saveName)
                {
                    bcreat = false;
                    break;
                }
            }
            for (int n = 0; n < temp.Count; n++)
            {
                vfxName.Remove(temp[n]);
            }
            if (bcreat)
            {
                // The loaded effect is unloaded at once; playback goes through vfxPlayer, whose id
                // is tracked for ClearMoveVfx.
                Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(name, true, delegate(VFXffect vfx, object[] arrObj)
                {
                    if (vfx != null)
                    {
                        Singleton<VFXManager>.Instance.Unload(vfx);
                    }
                    uint id = m_host.vfxPlayer.Play(name, true, trans, null, m_host.skin.root.gameObject.layer, 1.0f, 1.0f, Vector3.zero, true);
                    if (id != 0)
                    {
                        vfxName.Add(id, saveName);
                    }
                });
            }
        }

        public override void OnAnimEvent_ActionEnd()
        {
            base.OnAnimEvent_ActionEnd();
        }
    }
}
