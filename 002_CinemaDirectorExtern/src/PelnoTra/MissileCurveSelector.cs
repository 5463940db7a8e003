/*
 * Turns a numeric curve type into a ConstCurve for a missile flying between two points.
 * SelectCurve converts the ID to the private enum, derives the flight time as distance over speed,
 * and builds the matching curve class. CurveTwo alternates its phase between 0 and 3.14 on
 * successive calls through a shared static flag. CurveFive, CurveSix and out-of-range IDs produce
 * a straight line.
 */
using System;

using Common;
using PelroTo;

namespace PelnoTra
{
    internal class MissileCurveSelector
    {
        //此处为目前技能编辑器里对应的策划枚举
        private enum MissileSfxType : int
        {
            Straightline = 0,               //直线
            CurveOne = 1,                   //漩涡形曲线

            CurveTwo = 2,               //缠绕向前的近似悬链线
            CurveThree = 3,
            CurveFour = 4,
            CurveFive = 5,
            CurveSix = 6,
            ObjCurve = 7,

            Count
        }

        /// <summary>
        /// Shared by every call: it flips after each CurveTwo selection, so consecutive missiles of
        /// that type start at phases 0 and 3.14 in turn.
        /// </summary>
        private static bool m_switch = true; 

        public MissileCurveSelector()
        {

        }

        public static ConstCurve SelectCurve(uint curveTypeID, UnityEngine.Vector3 startPos, UnityEngine.Vector3 targetPos, float speed = 10.0f)
        {
            ConstCurve srcCurve;

            MissileSfxType missileSfxType = SkillIDToMissileSfxType(curveTypeID);
            // Example: points 20 units apart at speed 10 give a curve time of 2; equal points give
            // 0.
            float totalCurveTime = UnityEngine.Vector3.Distance(startPos, targetPos) / speed;

            switch (missileSfxType)
            {
                case MissileSfxType.Straightline:
                    srcCurve = new Straightline(totalCurveTime, startPos, targetPos, speed);
                    break;
                case MissileSfxType.CurveOne:
                    // The random value between 0 and 3.14 is passed as the curve's rotation, so
                    // each missile of this type takes a different turn.
                    srcCurve = new UVNAxisCurve_Rainbow(totalCurveTime, startPos, targetPos, UnityEngine.Random.Range(0.0f, 3.14f));
                    break;
                case MissileSfxType.CurveTwo:

                    if (m_switch)
                    {
                        srcCurve = new UVNAxisCurve_Accelerate(totalCurveTime, startPos, targetPos, 0);
                        m_switch = !m_switch;
                    }
                    else
                    {
                        srcCurve = new UVNAxisCurve_Accelerate(totalCurveTime, startPos, targetPos, 3.14f);
                        m_switch = !m_switch;
                    }
                    break;
                case MissileSfxType.CurveThree:
                    srcCurve = new UVNAxisCurve_Serpentine(totalCurveTime, startPos, targetPos);
                    break;
                case MissileSfxType.CurveFour:
                    srcCurve = new UVNAxisCurve_Cyclone(totalCurveTime, startPos, targetPos);
                    break;

                case MissileSfxType.ObjCurve:
                    // The 0.785 value is passed as the rotation argument of the local-frame curve.
                    srcCurve = new LocalAxisCurve(totalCurveTime, startPos, targetPos, 0.785f);
                    break;
                default:
                    // CurveFive, CurveSix and out-of-range IDs land here. This line passes 10 as
                    // the fourth argument instead of the caller's speed, while totalCurveTime
                    // still comes from the caller's speed.
                    srcCurve = new Straightline(totalCurveTime, startPos, targetPos, 10.0f);
                    break;
            }
            return srcCurve;
        }

        private static MissileSfxType SkillIDToMissileSfxType(UInt32 skillID)
        {
            MissileSfxType missileSfxType = MissileSfxType.Straightline;

            // Values at or above Count (8) map to Straightline: for example, 9 becomes 0 and 5
            // stays 5.
            if (skillID < (UInt32)MissileSfxType.Count)
            {
                missileSfxType = (MissileSfxType)skillID;
            } 
            return missileSfxType;
        }
    }
}
