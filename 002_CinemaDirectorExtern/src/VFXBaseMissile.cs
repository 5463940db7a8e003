/*
 * Moves an effect in a straight line at m_speed units per second toward either a followed
 * Transform or a fixed point, turns it to face the way it travels, and finishes it on arrival. A
 * followed Transform takes priority: Tick re-reads its position every frame, and SetTargetPosition
 * is refused while one is set.
 */
using UnityEngine;

public class VFXBaseMissile : VFXffect
{
    private const float EpsilonDistance = 0.001f;

	protected Transform m_target;
	public float m_speed = 20;
	protected Vector3 m_targetPosition = Vector3.zero;
    /// <summary>
    /// While a target Transform is set, this returns false and changes nothing; otherwise it stores
    /// the point and faces it at once.
    /// </summary>
    public bool SetTargetPosition(Vector3 target)
    {
        if (m_target == null)
        {
            m_targetPosition = target;

            UpdateDirection();
            return true;
        }

        return false;
    }

    protected override void OnRelease()
    {
        m_target = null;
        m_targetPosition = Vector3.zero;
    }
	
    /// <summary>
    /// A null target keeps the last m_targetPosition, so the missile goes on toward the point it
    /// last had.
    /// </summary>
    public bool SetTargetObject(Transform target)
    {
        m_target = target;
        if (m_target != null)
        {
            m_targetPosition = m_target.position;
        }

        UpdateDirection();
        return true;
    }
    
	/// <summary>
	/// After the base finish, the effect is placed exactly on the target point, including when Tick
	/// ended it one step early to avoid overshooting.
	/// </summary>
	public override bool Finish(bool notify)
	{
	    bool result = base.Finish(notify);
        m_transform.position = m_targetPosition;

	    return result;
	}
	
	public override void Tick(float deltaTime)
	{
        if (m_target != null)
        {
            m_targetPosition = m_target.position;
        }

        var dir = m_targetPosition - m_transform.position;
        float squaredMagnitude = dir.sqrMagnitude;

        // A squared distance under 0.001 is a distance of about 0.03 units, which counts as
        // arrived.
        if (squaredMagnitude < EpsilonDistance)
        {
            Finish(true);
            return;
        }

        // This normalizes dir, so each step is m_speed * deltaTime long: at speed 20 and deltaTime
        // 0.05 it is 1 unit.
        var magnitude = 1.0f / Mathf.Sqrt(squaredMagnitude);
	    dir *= magnitude;
        
        var nextPos = m_transform.position + dir * m_speed * deltaTime;
	    var currentPos = m_transform.position;

	    UpdateDirection(dir);

        // All three axes enter the dot product. A positive value means the next step stays on the
        // same side of the target. A zero or negative value means it would reach or pass the
        // target, so the effect finishes instead of overshooting.
        if (Vector3.Dot(nextPos - m_targetPosition, currentPos - m_targetPosition) > 0)
        {
            m_transform.position = nextPos;
        }
        else
        {
            Finish(true);
        }
	}

    private void UpdateDirection(Vector3 dir)
    {
        m_transform.rotation = Quaternion.LookRotation(dir);
    }

    private void UpdateDirection()
    {
        var dir = m_targetPosition - m_transform.position;
        m_transform.rotation = Quaternion.LookRotation(dir);
    }
}
