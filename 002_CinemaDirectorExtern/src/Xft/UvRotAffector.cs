/*
 * Scrolls the node's LowerLeftUV by RotXSpeed and RotYSpeed times deltaTime on each Update. The
 * first Update after construction or Reset sets the start first: a random shift of up to one unit
 * per axis when the owner's RandomStartFrame is set, otherwise the owner's UVRotStartOffset.
 */
using UnityEngine;

namespace Xft
{
    public class UVRotAffector : Affector
    {
        protected bool FirstUpdate = true;
        protected float RotXSpeed;
        protected float RotYSpeed;

        public UVRotAffector(float rotXSpeed, float rotYSpeed, EffectNode node) : base(node, AFFECTORTYPE.UVRotAffector)
        {
            RotXSpeed = rotXSpeed;
            RotYSpeed = rotYSpeed;
        }

        public override void Reset()
        {
            FirstUpdate = true;
        }

        public override void Update(float deltaTime)
        {
            if (FirstUpdate)
            {
                if (Node.Owner.RandomStartFrame)
                {
                    Node.LowerLeftUV.x += Random.Range(-1f, 1f);
                    Node.LowerLeftUV.y += Random.Range(-1f, 1f);
                }
                else
                {
                    Node.LowerLeftUV = Node.Owner.UVRotStartOffset;
                }
                FirstUpdate = false;
            }
            var uv = Node.LowerLeftUV;
            uv.x += RotXSpeed * deltaTime;
            uv.y += RotYSpeed * deltaTime;
            Node.LowerLeftUV = uv;
        }
    }
}
