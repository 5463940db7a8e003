/*
 * Sets the node's RotateAngle on each Update according to RType. SIMPLE and RANDOM add Delta times
 * deltaTime, and CURVE sets the angle from RotateCurve at the node's elapsed time. Any other type
 * maps elapsed time to a progress value, wraps it, and scales RotateCurve01 by
 * RotateCurveMaxValue. Delta is chosen on the first Update after construction or Reset.
 */
using UnityEngine;

namespace Xft
{
    public class RotateAffector : Affector
    {
        protected float Delta;
        protected bool IsFirst = true;
        protected RSTYPE RType;

        public RotateAffector(RSTYPE type, EffectNode node) : base(node, AFFECTORTYPE.RotateAffector)
        {
            RType = type;
        }

        public RotateAffector(float delta, EffectNode node) : base(node, AFFECTORTYPE.RotateAffector)
        {
            RType = RSTYPE.SIMPLE;
            Delta = delta;
        }

        public override void Reset()
        {
            IsFirst = true;
            Node.RotateAngle = 0;
        }

        public override void Update(float deltaTime)
        {
            // The first Update replaces Delta: a random speed between the owner's minimum and
            // maximum for RANDOM, otherwise the owner's DeltaRot, including after the float
            // constructor.
            if (IsFirst)
            {
                if (RType == RSTYPE.RANDOM)
                {
                    Delta = Random.Range(Node.Owner.RotateSpeedMin, Node.Owner.RotateSpeedMax);
                }
                else
                {
                    Delta = Node.Owner.DeltaRot;
                }
                IsFirst = false;
            }
            var elapsedTime = Node.GetElapsedTime();
            if (RType == RSTYPE.CURVE)
            {
                // The cast truncates toward zero, so 45.7 becomes 45.
                Node.RotateAngle = (int) Node.Owner.RotateCurve.Evaluate(elapsedTime);
                return;
            }

            if (RType == RSTYPE.SIMPLE)
            {
                var angle = Node.RotateAngle + Delta * deltaTime;
                Node.RotateAngle = angle;
                return;
            }

            if (RType == RSTYPE.RANDOM)
            {
                Node.RotateAngle = Node.RotateAngle + Delta * deltaTime;
                return;
            }

            // A negative RotateCurveTime means the curve spans the node's whole life.
            var t = Node.Owner.RotateCurveTime;
            if (t < 0)
            {
                t = Node.GetLifeTime();
            }
            var progress = elapsedTime/t;
            // Past the end, NONE holds at 1 and LOOP keeps the fraction, so 2.3 gives 0.3. Other
            // wraps bounce: 1.4 has the even ceiling 2 and gives 0.6, while 2.3 has the odd
            // ceiling 3 and gives 0.3.
            if (progress > 1)
            {
                if (Node.Owner.RotateCurveWrap == WRAP_TYPE.NONE)
                {
                    progress = 1;
                }
                else if (Node.Owner.RotateCurveWrap == WRAP_TYPE.LOOP)
                {
                    var f = Mathf.FloorToInt(progress);
                    progress = progress - f;
                }
                else
                {
                    var c = Mathf.CeilToInt(progress);
                    var f = Mathf.FloorToInt(progress);
                    if (c%2 == 0)
                    {
                        progress = c - progress;
                    }
                    else
                    {
                        progress = progress - f;
                    }
                }
            }
            Node.RotateAngle = (int) (Node.Owner.RotateCurve01.Evaluate(progress)*Node.Owner.RotateCurveMaxValue);
        }
    }
}
