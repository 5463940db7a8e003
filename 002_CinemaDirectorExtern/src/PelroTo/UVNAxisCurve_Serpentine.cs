using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 蛇形曲线：winds from side to side twice on the way, settling onto the target.
    /// </summary>
    public class UVNAxisCurve_Serpentine : ConstCurve
    {
        public UVNAxisCurve_Serpentine(float totalCurveTime, Vector3 startPos, Vector3 targetPos)
            : base(totalCurveTime, startPos, targetPos)
        {
        }

        protected override Vector3 EvaluateCurve(float t)
        {
            float width = m_targetVector.magnitude * 0.1f;
            return new Vector3(Mathf.Sin(t * Mathf.PI * 4f) * width * (1f - t), 0f, 0f);
        }
    }
}
