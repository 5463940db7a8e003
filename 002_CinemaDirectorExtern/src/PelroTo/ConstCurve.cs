using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 定时曲线：a flight from a start to a target in a set time. The point at normalized time t is
    /// the straight line's point plus EvaluateCurve(t), an offset laid out in the flight's own
    /// frame (N along the flight, U to its side and V above, turned by the rotation).
    /// </summary>
    public class ConstCurve
    {
        protected float m_totalCurveTime;
        protected float m_elapsedTime = 0f;
        protected float m_normalizedTime = 0f;
        protected float m_rotation;
        protected Vector3 m_startPos;
        protected Vector3 m_targetVector;
        protected Vector3 m_axisU = Vector3.right;
        protected Vector3 m_axisV = Vector3.up;
        protected Vector3 m_axisN = Vector3.forward;

        public ConstCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0f)
        {
            m_totalCurveTime = totalCurveTime;
            m_rotation = rotation;
            m_startPos = startPos;
            SetTargetVector(targetPos - startPos);
        }

        public float getCurveLifeTime
        {
            get { return m_totalCurveTime; }
        }

        /// <summary>
        /// Aims the rest of the flight at a new target, from startPos when given.
        /// </summary>
        public virtual void ResetTargetVector(Vector3 targetPos, Vector3? startPos = null)
        {
            if (startPos != null)
                m_startPos = (Vector3)startPos;
            SetTargetVector(targetPos - m_startPos);
        }

        private void SetTargetVector(Vector3 targetVector)
        {
            m_targetVector = targetVector;
            m_axisN = targetVector.sqrMagnitude > 0f ? targetVector.normalized : Vector3.forward;
            Vector3 side = Vector3.Cross(Vector3.up, m_axisN);
            if (side.sqrMagnitude < 0.000001f)
                side = Vector3.right;
            side.Normalize();
            Vector3 up = Vector3.Cross(m_axisN, side);
            float c = Mathf.Cos(m_rotation);
            float s = Mathf.Sin(m_rotation);
            m_axisU = side * c + up * s;
            m_axisV = up * c - side * s;
        }

        /// <summary>
        /// null once the flight time is over (the target is reached).
        /// </summary>
        public virtual Vector3? UpdateCurvePosByDeltaTime(float deltaTime)
        {
            if (deltaTime + m_elapsedTime >= m_totalCurveTime)
                return null;
            m_elapsedTime += deltaTime;
            m_normalizedTime = m_elapsedTime / m_totalCurveTime;
            return UpdateCurvePosByNormalizedTime(m_normalizedTime);
        }

        public virtual Vector3? UpdateCurvePosByNormalizedTime(float normalizedTime)
        {
            if (normalizedTime < 0f || normalizedTime > 1f)
                return null;
            Vector3 offset = EvaluateCurve(normalizedTime);
            return m_startPos + m_targetVector * normalizedTime + m_axisU * offset.x + m_axisV * offset.y + m_axisN * offset.z;
        }

        /// <summary>
        /// The offset from the straight line at normalized time t, in the flight's frame (U, V, N).
        /// </summary>
        protected virtual Vector3 EvaluateCurve(float t)
        {
            return Vector3.zero;
        }

        public virtual void Clear()
        {
        }
    }
}
