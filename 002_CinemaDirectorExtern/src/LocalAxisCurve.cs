/*
 * Moves a point along a curve expressed in a local frame. An unnamed parent object sits at the
 * start position and is turned to face along the target vector. A child object is placed at the
 * curve's local offset each step, and its world position is the curve output.
 * UpdateCurvePosByDeltaTime accumulates time and hands the normalized value to
 * UpdateCurvePosByNormalizedTime. Clear destroys both objects, or the finalizer does it through
 * the main-thread dispatcher.
 */
using System;

using Common;
using PelroTo;

/// <summary>
/// 对象本身坐标自定义的曲线
/// </summary>
public class LocalAxisCurve : ConstCurve
{
    /// <summary>
    /// Parent frame: placed at startPos and rotated so its local z follows m_targetVector; every
    /// curve offset is expressed in this frame.
    /// </summary>
    protected UnityEngine.GameObject m_localAxis = null;
    protected UnityEngine.GameObject m_localPos = null;
	/// <summary>
	/// Length of m_targetVector, recomputed by each ResetTargetVector; it is the full forward push
	/// added by the time the curve reaches normalized time 1.
	/// </summary>
	private float m_zDistance = 0f;	
    public LocalAxisCurve(float totalCurveTime, UnityEngine.Vector3 startPos, UnityEngine.Vector3 targetPos, float rotation = 0f)
        : base(totalCurveTime, startPos, targetPos, rotation)
    {
        // The field is still null here, so this branch always runs.
        if(m_localAxis == null)
        {
            m_localAxis = new UnityEngine.GameObject();
            m_localAxis.transform.position = startPos;
            // Called once the parent exists so that the override can turn it toward the target and
            // set m_zDistance.
            ResetTargetVector(targetPos, null);
            
            if(m_localAxis != null)
            {
                m_localPos = NGUITools.AddChild(m_localAxis);                
            }  

        }
    }


    public override void ResetTargetVector(UnityEngine.Vector3 targetPos, UnityEngine.Vector3? startPos = null)
    {
        // The optional start position is not passed on, so the base receives only the target.
        base.ResetTargetVector(targetPos);

        if(m_localAxis != null)
        {
            m_localAxis.transform.localRotation = UnityEngine.Quaternion.LookRotation(m_targetVector);
        }

		// Distance from the origin to the vector, which is its magnitude: a target vector (0, 3,
		// 4) gives 5.
		m_zDistance = UnityEngine.Vector3.Distance(UnityEngine.Vector3.zero, m_targetVector);
    }

    public override UnityEngine.Vector3? UpdateCurvePosByDeltaTime(float deltaTime)
    {
        UnityEngine.Vector3? outPosition = null;
        // A step that would reach or pass the total time returns null without advancing: with
        // total 1, elapsed 0.9 and delta 0.2, the result is null and elapsed stays 0.9.
        if (deltaTime + m_elapsedTime < m_totalCurveTime)
        {
            m_elapsedTime += deltaTime;
            m_normalizedTime = m_elapsedTime / m_totalCurveTime;
            outPosition = UpdateCurvePosByNormalizedTime(m_normalizedTime);
        }
        return outPosition;
    }

    public override UnityEngine.Vector3? UpdateCurvePosByNormalizedTime(float normalizedTime)
    {
        UnityEngine.Vector3? outPosition = null;
        if (normalizedTime >= 0f && normalizedTime <= 1f)
        {
            UnityEngine.Vector3 pos = EvaluateCurve(normalizedTime);

            if(m_localPos != null)
            {
				// The lerp of zero to (0, 0, t·z) by t gives t²·z along local z: with t 0.5 and
				// m_zDistance 8, the push is 2, and at t 1 it is the full 8.
				UnityEngine.Vector3 trans = UnityEngine.Vector3.Lerp(UnityEngine.Vector3.zero, new UnityEngine.Vector3(0.0f, 0.0f, normalizedTime * m_zDistance), normalizedTime);
				pos += trans;

                m_localPos.transform.localPosition = pos;

                // Reading the child's world position applies the parent's position and rotation to
                // the local offset.
                outPosition = m_localPos.transform.position;
            }
           
        }
        return outPosition;
    }

    public override void Clear()
    {
        if(m_localAxis != null)
        {
            UnityEngine.Object.Destroy(m_localAxis);
        }
        
		if(m_localPos != null)
		{
			UnityEngine.Object.Destroy(m_localPos);
		}
    }

    /// <summary>
    /// A finalizer runs off the main thread, where Unity object calls are not allowed, so the
    /// objects are destroyed through the Unity dispatcher on the main thread. Clear is the path
    /// that runs on the main thread.
    /// </summary>
    ~LocalAxisCurve()
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        if(m_localAxis != null)
        {
            UnityEngine.Object.Destroy(m_localAxis);
        }

		if(m_localPos != null)
		{
			UnityEngine.Object.Destroy(m_localPos);
		}        
        });
    }
}
