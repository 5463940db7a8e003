/*
 * Moves a character in a straight line to a target point at a career-based dash speed, with a
 * looping dash animation, a charge effect and a network sync. OnEnable reads the target, computes
 * the duration and speed scale, and starts the visuals. OnUpdate advances the position each frame,
 * and StopState ends the state once the time runs out, since GetTransitionTime never ends it.
 * OnDisable restores culling, stops the effect and, for the local character, sends a stop-move
 * with the final position.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using PelnoTra.FSM.Dash;
using Common;

namespace PelnoTra
{
    public class Dash : TransitionState
    {
        private const float BaseAnimSpeed = 5;
        private const float MaxMoveSpeed = 100;
        private const string ChargeEffectName = "qs/ns_10052";
        private const string ChargeEffectSlot = "p_m_origin";
        private const string ChargeSound = "ck_3_liefengzhan1";
        private Character m_character;
        private UnityEngine.Vector2 m_moveDir;
        private UnityEngine.Vector2 m_startPos;
        private UnityEngine.Vector2 m_tagPos;
        private float m_speedScale = 1f;
        private float m_totalTime = 1f;
        private float m_elapsedTime;
        private float m_dashDis = 10f;
        private float m_dashSpeed = 50f;

        /// <summary>
        /// Id of the charge effect; 0 means none, which ClearEffect relies on.
        /// </summary>
        private uint m_vfxIds = 0;
        private VFXBase m_vfxBase;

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

        public Dash() :
            base(EntityState.Dash, EntityState._Begin)
        {
            // Nothing for now...
        }

        protected override float GetTransitionTime()
        {
            return float.MaxValue;
        }

        protected virtual void OnSelectAnimation()
        {
            if (character != null)
            {
                if (character.animation != null)
                {
                    // Culls by renderers during the dash; OnDisable sets AlwaysAnimate back.
                    character.animation.cullingType = AnimationCullingType.BasedOnRenderers;
                }
                character.Play("skillcast14", WrapMode.Loop, true, 0.2f, 1.0f, 0);

                // The charge effect plays at twice the speed scale, and its handle is kept so
                // OnUpdate can aim it.
                if (VFXHelper.PlayEntitySlotVFX(character, ChargeEffectName, ChargeEffectSlot, out m_vfxIds, true, null, m_speedScale * 2))
                {
                    m_vfxBase = Singleton<VFXManager>.Instance.Get(m_vfxIds);
                }

                Vector3 pos = character.position;
            }
        }

        protected virtual void OnSyncMoveSpeedAnim()
        {
            Character character = this.character;
            if (character != null)
            {
                if (character.props != null && character.animation != null)
                {
                    // Animation speed follows the speed scale but is capped at 2.
                    character.animation.SetCurrentSpeed(Mathf.Min(m_speedScale, 2f));
                }
            }
        }

        protected virtual void StopState(string mapName = null)
        {
            // Setting the elapsed time to the maximum makes any later OnUpdate take the stop
            // branch as well.
            m_elapsedTime = float.MaxValue;
            FinishTransition();
        }

        protected virtual void CancelMutexPerform()
        {
            //显示模式和骑乘不互斥
            MountUpProcess.terminal();
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override bool OnUpdate(float dt)
        {
            // Moves only while the next step stays within m_totalTime; the step that would pass it
            // ends the dash instead, leaving the last lerped position in place.
            if (m_elapsedTime + dt <= m_totalTime)
            {
                m_elapsedTime += dt;
                if (character == null || character.transform == null) return true;
                OnSyncMoveSpeedAnim();
                UnityEngine.Vector2 next = UnityEngine.Vector2.Lerp(m_startPos, m_tagPos, m_elapsedTime / m_totalTime);
                // The lerped 2D point is lifted onto the terrain height before it is applied, and
                // the charge effect turns to face it.
                Vector3 pos = BaseScene.GetTerrainPosition(next.x, next.y);
                if (m_vfxBase != null)
                    m_vfxBase.SetLookAt(pos);
                character.transform.position = pos;
            }
            else
            {
                StopState();
            }
            return true;
        }

        protected override void OnDestroy()
        {
            ClearEffect();
        }

        protected override bool OnEnable()
        {
            if (character != null)
            {
                m_startPos = character.position2d;
                if (m_cmd != null)
                {
                    using (DataReader r = m_cmd.CreateReader())
                    {
                        // Without a command, m_tagPos keeps the previous dash's target.
                        m_tagPos = r.Read<UnityEngine.Vector2>();
                    }
                }
                if (character.props != null)
                {
                    int career = character.props.GetBaseProp<int>(RolebaseAttribute.Career);
                    float curSpeed = character.props.GetBattleProp(AllBattleProp.PriProp_MoveSpeed);
                    float aheadTime = 5f;
                    float preDashTime = 15f;
                    float postDashTime = 5f;
                    DashLogic.GetCareerDashDate(career, ref m_dashSpeed, ref aheadTime, ref preDashTime, ref postDashTime);
                    // Ratio of dash speed to normal move speed: a dash of 50 and a move speed of
                    // 10 give a scale of 5, capped at 2 for the animation and doubled to 10 for
                    // the effect.
                    m_speedScale = m_dashSpeed / curSpeed;
                }

                m_moveDir = (m_tagPos - m_startPos).normalized;//逻辑比较耗时
                m_dashDis = (m_tagPos - m_startPos).magnitude;
                // For example, 20 units at 50 per second takes 0.4 s. A zero distance gives 0 s,
                // so the first update stops the dash.
                m_totalTime = m_dashDis / m_dashSpeed;
                m_elapsedTime = 0.0f;
                character.SetDirection2d(m_moveDir);
            }

            OnSyncMoveSpeedAnim();
            OnSelectAnimation();
            // Ends any mount process before the dash begins.
            CancelMutexPerform();
            DoNetworkSync();

            return true;
        }

        protected override void OnDisable()
        {
            if (character != null)
            {
                if (character.animation != null)
                {
                    character.animation.cullingType = AnimationCullingType.AlwaysAnimate;
                }
                if (!character.vfxPlayer.Stop(m_vfxIds))
                {
                    Singleton<VFXManager>.Instance.Unload(m_vfxIds);
                }
                // Only the local character tells the server where it stopped, just as
                // DoNetworkSync sends the target only when local.
                if (character.IsLocal())
                {
                    Network.Messages.U2GS_StopMove stop = NetCmd.CreateMessage_StopMove(character.code, character.position2d);
                    Network.Networker.Instance.SendMessage(stop);
                }
            }
        }

        protected void DoNetworkSync()
        {
            if (m_host.IsLocal())
            {
                NetCmd.SendMessage_DashTo(m_tagPos);
            }
        }

        private void ClearEffect()
        {
            // Unloads the effect once and zeroes the id, so a second call does nothing.
            if (m_vfxIds > 0)
            {
                Singleton<VFXManager>.Instance.Unload(m_vfxIds);
                m_vfxIds = 0;
            }
        }
    }
}
