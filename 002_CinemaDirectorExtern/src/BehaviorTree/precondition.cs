/*
 * Boolean conditions over an opaque context object. Nodes use them to gate Evaluate, and the
 * composites combine other preconditions into expression trees.
 */
using System;

namespace BehaviorTree
{
    public abstract class Precondition
    {
        abstract public bool Evaluate(object context);
    }

    public class PreconditionTRUE : Precondition
    {
        override public bool Evaluate(object context)
        {
            return true;
        }
    }

    public class PreconditionFALSE : Precondition
    {
        override public bool Evaluate(object context)
        {
            return false;
        }
    }

    public class PreconditionNOT : Precondition
    {
        private Precondition m_lhs = null;

        public PreconditionNOT(Precondition lhs)
        {
            m_lhs = lhs;
        }

        /// <summary>
        /// Operands are not null-checked; each composite calls Evaluate on what it was given.
        /// </summary>
        override public bool Evaluate(object context)
        {
            return !m_lhs.Evaluate(context);
        }
    }

    public class PreconditionAND : Precondition
    {
        private Precondition m_lhs = null;
        private Precondition m_rhs = null;

        public PreconditionAND(Precondition lhs, Precondition rhs)
        {
            m_lhs = lhs;
            m_rhs =rhs;
        }

        /// <summary>
        /// Short-circuits, so m_rhs is not evaluated when m_lhs is false; OR likewise skips m_rhs
        /// when m_lhs is true.
        /// </summary>
        override public bool Evaluate(object context)
        {
            return m_lhs.Evaluate(context) && m_rhs.Evaluate(context);
        }

    }

    public class PreconditionOR : Precondition
    {
        private Precondition m_lhs = null;
        private Precondition m_rhs = null;

        public PreconditionOR(Precondition lhs, Precondition rhs)
        {
            m_lhs = lhs;
            m_rhs = rhs;
        }

        override public bool Evaluate(object context)
        {
            return m_lhs.Evaluate(context) || m_rhs.Evaluate(context);
        }

    }

    public class PreconditionXOR : Precondition
    {
        private Precondition m_lhs = null;
        private Precondition m_rhs = null;

        public PreconditionXOR(Precondition lhs, Precondition rhs)
        {
            m_lhs = lhs;
            m_rhs = rhs;
        }

        /// <summary>
        /// Both sides are always evaluated, since ^ does not short-circuit.
        /// </summary>
        override public bool Evaluate(object context)
        {
            return m_lhs.Evaluate(context) ^ m_rhs.Evaluate(context);
        }
    }

    public class TPrecondition : Precondition
    {
        System.Func<object, bool> m_evaluator;

        public TPrecondition(System.Func<object, bool> func)
        {
            m_evaluator = func;
        }

        /// <summary>
        /// A null delegate counts as a condition that always passes.
        /// </summary>
        override public bool Evaluate(object context)
        {
            if (m_evaluator != null)
            {
                return m_evaluator(context);
            }
            else
            {
                return true;
            }
        }
    }

}
