/*
 * Flies a missile effect from an owner slot toward a target transform along a ConstCurve, and
 * finishes it when it arrives or runs out of time. The public SetVFXMissileInfo resolves the slot
 * transforms and picks a curve through MissileCurveSelector. The private overload stores speed and
 * target, places the missile at the owner and installs the curve with its lifetime. Each Tick
 * re-aims the curve at the target's latest sampled position, advances m_time and checks the time
 * and distance limits. If none is hit, it moves and turns the missile to the curve's next point.
 * Play arms a three-step countdown to TR_PlayState(true); Finish and OnRelease reset all state.
 */
using UnityEngine;

using Common;
using PelroTo;



public class VFXMissile : VFXffect {

    private enum EffectSettingTransition
    {
        DEFAULT = 0,
        SET_Transition,
        WAIT_Transition,
        DO_Transition
    }

    /// <summary>
    /// Squared distance, so the arrival radius is about 0.032 units.
    /// </summary>
    private const float EpsilonDistanceSq = 0.001f;

    //目标
    protected Transform m_target = null;

    //曲线
    private ConstCurve m_constCurve = null;
    
    private float m_speed = 10.0f;

    /// <summary>
    /// Expected flight time; Tick finishes once m_time reaches it.
    /// </summary>
    private float m_lifeTime = 0.5f;

    /// <summary>
    /// Time needed to cover the remaining distance at m_speed. If a single frame's deltaTime is at
    /// least this, the missile finishes: 0.5 units at speed 10 gives 0.05, so a 0.06 frame ends it
    /// and a 0.0167 frame does not.
    /// </summary>
    private float m_epsilonLifeTime = 1.0f;

    private EffectSettingTransition m_effectSettingTransition = EffectSettingTransition.DEFAULT;

    /// <summary>
    /// Last sampled target position. Tick re-aims the curve before resampling it, so the curve
    /// always uses the previous tick's sample.
    /// </summary>
    protected Vector3 m_targetPosition = Vector3.zero;

    private Vector3 m_lastPosition = Vector3.zero;
        /// <summary>
    /// 曲线插值
    /// </summary>
	public ConstCurve curve
	{
		set{
            m_constCurve = value;
			if (m_constCurve != null)
			{
                // A curve's own lifetime replaces any value set earlier; assigning null leaves the
                // lifetime unchanged.
                m_lifeTime = m_constCurve.getCurveLifeTime;
			}
		}
	}

    public Vector3 position
    {
        get { return m_transform.position; }
    }

    protected override void OnRelease()
    {
        ClearData(true);
    }

    public void FinishMissile()
    {
        // Pushes m_time to the 30-second cap, so the next Tick finishes the missile.
        m_time = 30f;
    }

    private void ClearData(bool clearCurve = false)
    {
        m_speed = 10.0f;
        m_lifeTime = 0.5f;
        m_epsilonLifeTime = 1.0f;
        m_time = 0.0f;
        m_target = null;
        m_targetPosition = Vector3.zero;
        m_transform.position = Vector3.zero;
        m_lastPosition = Vector3.zero;

        m_effectSettingTransition = EffectSettingTransition.DEFAULT;
        // The curve releases its own objects (LocalAxisCurve destroys its GameObjects) before it
        // is dropped.
        if (m_constCurve != null)
        {
            m_constCurve.Clear();
            m_constCurve = null;
        }
    }

    private bool SetTargetObject(UnityEngine.Transform target)
    {
        m_target = target;
        if (m_target != null)
        {
            m_targetPosition = m_target.position;
            
        }
        UpdateDirection();
        // Always reports success.
        return true;
    }

    public override bool Finish(bool notify)
    {
        bool result = base.Finish(notify);
        // State is reset after the base finish, and then the play state is switched off.
        ClearData();
        TR_PlayState(false);
        return result;
    }

    public override bool Play(bool playOnce = true, bool notify = true, bool tickNow = true)
    {
        // tickNow is forced false, so no immediate tick runs; the transition countdown starts from
        // the next Tick.
        bool result = base.Play(playOnce, notify, false);
        m_effectSettingTransition = EffectSettingTransition.SET_Transition;
        return result;
    }

    //激活时

    public override void Tick(float deltaTime)
    {
        // The position at the start of the tick serves as the curve start and as the origin for
        // distance checks.
        Vector3 lastPosition = m_transform.position;
        if (m_target != null)
        {
            if (m_constCurve == null)
            {
                // 这里使用了一条最简单的直线曲线
                m_lifeTime = MathLib.GetDistance(ref m_targetPosition, ref lastPosition) / m_speed;
                m_lifeTime = Mathf.Clamp(m_lifeTime, 0.05f, 2.0f);
                
                m_constCurve = new Straightline(m_lifeTime, lastPosition, m_targetPosition);
                m_time = 0;
            }
            else
            {
                // Re-aims the existing curve from the current position toward the last sample, so
                // the missile homes in on a moving target.
                m_constCurve.ResetTargetVector(m_targetPosition, lastPosition);
            }
            m_targetPosition = m_target.position;

            // Example: 3 units left at speed 10 gives 0.3.
            m_epsilonLifeTime = MathLib.GetDistance(ref m_targetPosition, ref lastPosition) / m_speed;
        }

        m_time += deltaTime;

        // 到达最大时间或者激活时间到达预估时间或当前目标距离
        if (m_time >= 30f || m_time >= m_lifeTime || deltaTime >= m_epsilonLifeTime)
        {
            Finish(true);
            return;
        }
        // Ends the flight when the missile is already at the sampled target.
        if ((m_targetPosition - lastPosition).sqrMagnitude < EpsilonDistanceSq * 1.0f)
        {
            Finish(true);
            return;
        }

        if (m_constCurve != null)
        {
            Vector3? newPos = m_constCurve.UpdateCurvePosByDeltaTime(deltaTime);
            // A null position ends the missile: LocalAxisCurve, for one, returns null once the
            // step would reach its total time.
            if(null != newPos)
            {               
                m_lastPosition = lastPosition;
                m_transform.position = (Vector3)newPos;
                // Faces along the movement just made, not straight at the target.
                UpdateDirection(m_transform.position - m_lastPosition);
            }
            else
            {
                Finish(true);
                return;
            }
        }

        CheckTransition();
    }

    private void UpdateDirection(Vector3 dir)
    {
        m_transform.rotation = Quaternion.LookRotation(dir);
    }

    private void UpdateDirection()
    {
        m_transform.rotation = Quaternion.LookRotation(m_targetPosition - m_transform.position);
    }

    /// <summary>
    /// 设置飞弹信息
    /// </summary>
    private bool SetVFXMissileInfo(float missileSpeed, UnityEngine.Transform ownerTran, UnityEngine.Transform target,
                                                    ConstCurve setCurve = null)
    {
        // Zero speed would make every lifetime a division by zero, so the missile is forced to
        // finish through the 30-second cap instead.
        if(missileSpeed == 0f)
        {
            ULogFile.sharedInstance.LogWarning("MissileSpeed is 0!! force to Finish it");
            FinishMissile();
            return false;
        }

        if(target == null || ownerTran == null)
        {
            ULogFile.sharedInstance.LogWarning("Missile Target or Owner is NULL!! force to Finish it");
            FinishMissile();
            return false;
        }
        m_speed = missileSpeed;

        SetTargetObject(target);

        m_transform.position = ownerTran.position;

        // Without a curve, the lifetime is the straight distance over speed; with a curve, the
        // setter below supplies it.
        if (setCurve == null)
        {
            m_lifeTime = Vector3.Distance(this.position, target.position) / m_speed;
        }
        curve = setCurve;

        return true;
    }

    public bool SetVFXMissileInfo(string SkillBeAtkSlots, string SkillMissileSfxSlot, int SkillMissileSfxType, int SkillMissileSpeed, UnityEngine.Transform ownerTran,
                         UnityEngine.Transform targetTran)
    {
        if (ownerTran != null && targetTran != null)
        {
            // Target slot falls back from the named slot, to the Hit slot, to the transform
            // itself; the owner slot falls back from the named slot to the owner.
            Transform targetSlot =     PelroTo.SlotTool.GetSlotTransform(targetTran, SkillBeAtkSlots) ??
                                       PelroTo.SlotTool.GetSlotTransform(targetTran, PelroTo.SlotTool.Slot.Hit) ??
                                       targetTran;
            Transform ownerSlot =      PelroTo.SlotTool.GetSlotTransform(ownerTran.transform, SkillMissileSfxSlot) ?? ownerTran;

            // A speed of 0 still builds a curve, but the private overload then rejects it and
            // forces the finish.
            ConstCurve resCurve = PelnoTra.MissileCurveSelector.SelectCurve((uint)SkillMissileSfxType, ownerSlot.position, targetSlot.position, SkillMissileSpeed);
            return SetVFXMissileInfo((float)SkillMissileSpeed, ownerSlot, targetSlot, resCurve);
        }
        return false;
    }

    #region PlayState

    private void CheckTransition()
    {
        // DEFAULT means no countdown is armed.
        if (m_effectSettingTransition == EffectSettingTransition.DEFAULT)
            return;

        if (m_effectSettingTransition == EffectSettingTransition.SET_Transition)
        {
            m_effectSettingTransition = EffectSettingTransition.WAIT_Transition;
        }
        else if (m_effectSettingTransition == EffectSettingTransition.WAIT_Transition)
        {
            m_effectSettingTransition = EffectSettingTransition.DO_Transition;
        }
        else if (m_effectSettingTransition == EffectSettingTransition.DO_Transition)
        {
            // Third step after Play: the countdown clears, and the play state is switched on.
            m_effectSettingTransition = EffectSettingTransition.DEFAULT;
            TR_PlayState(true);
        }
    }
    #endregion
}
