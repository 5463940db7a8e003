/*
 * Computes a spiral offset in x and y from the length of the target vector.
 */
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 旋风曲线：spirals twice around the flight line, widest at the middle.
    /// </summary>
    public class UVNAxisCurve_Cyclone : ConstCurve
    {
        public UVNAxisCurve_Cyclone(float totalCurveTime, Vector3 startPos, Vector3 targetPos)
            : base(totalCurveTime, startPos, targetPos)
        {
        }

        protected override Vector3 EvaluateCurve(float t)
        {
            // The radius is 0 at t 0 and t 1 and peaks at t 0.5; a 10-unit target vector gives at
            // most 1.5. The angle 4πt makes two full turns.
            float radius = m_targetVector.magnitude * 0.15f * Mathf.Sin(t * Mathf.PI);
            float angle = t * Mathf.PI * 4f;
            return new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f);
        }
    }
}
