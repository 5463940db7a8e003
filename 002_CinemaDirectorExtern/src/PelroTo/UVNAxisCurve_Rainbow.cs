using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 彩虹曲线：one arc, a fifth of the distance high at its middle, leaning by the rotation.
    /// </summary>
    public class UVNAxisCurve_Rainbow : ConstCurve
    {
        public UVNAxisCurve_Rainbow(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation)
            : base(totalCurveTime, startPos, targetPos, rotation)
        {
        }

        protected override Vector3 EvaluateCurve(float t)
        {
            float height = m_targetVector.magnitude * 0.2f;
            return new Vector3(0f, Mathf.Sin(t * Mathf.PI) * height, 0f);
        }
    }
}
