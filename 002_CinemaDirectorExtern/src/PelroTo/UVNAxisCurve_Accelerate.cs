using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 加速曲线：starts slow and speeds up (the distance covered goes as t squared), swinging out
    /// to the side given by the rotation on the way.
    /// </summary>
    public class UVNAxisCurve_Accelerate : ConstCurve
    {
        public UVNAxisCurve_Accelerate(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation)
            : base(totalCurveTime, startPos, targetPos, rotation)
        {
        }

        protected override Vector3 EvaluateCurve(float t)
        {
            float distance = m_targetVector.magnitude;
            return new Vector3(Mathf.Sin(t * Mathf.PI) * distance * 0.1f, 0f, (t * t - t) * distance);
        }
    }
}
