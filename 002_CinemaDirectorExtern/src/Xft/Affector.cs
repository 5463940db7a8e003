/*
 * Base for per-node effect modifiers: holds the EffectNode and AFFECTORTYPE, with empty Update and
 * Reset for subclasses.
 */
using System;

namespace Xft
{
    public class Affector
    {
        public EffectNode Node;
        public AFFECTORTYPE Type;

        public Affector(EffectNode node, AFFECTORTYPE type)
        {
            Node = node;
            Type = type;
        }


        public virtual void Update(float deltaTime)
        {
        }

        public virtual void Reset()
        {
        }
    }
}
