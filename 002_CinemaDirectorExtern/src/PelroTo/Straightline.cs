using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 直线：the flight goes straight to the target.
    /// </summary>
    public class Straightline : ConstCurve
    {
        protected float m_speed;

        public Straightline(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float speed = 10f)
            : base(totalCurveTime, startPos, targetPos)
        {
            m_speed = speed;
        }
    }
}
