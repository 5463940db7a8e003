/*
 * Grows the node's UVDimensions on each Update by the owner's UVScaleXSpeed and UVScaleYSpeed
 * times deltaTime, so a speed of 0.5 over 0.1 s adds 0.05.
 */
using UnityEngine;

namespace Xft
{
    public class UVScaleAffector : Affector
    {
        public UVScaleAffector(EffectNode node) : base(node, AFFECTORTYPE.UVScaleAffector)
        {
        }

        public override void Update(float deltaTime)
        {
            var delta = Node.UVDimensions;
            delta.x += Node.Owner.UVScaleXSpeed*deltaTime;
            delta.y += Node.Owner.UVScaleYSpeed*deltaTime;

            Node.UVDimensions = delta;
        }
    }
}
