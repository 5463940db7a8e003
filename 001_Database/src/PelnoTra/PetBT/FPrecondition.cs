using System;
using BehaviorTree;

namespace PelnoTra.PetBT
{
    /// <summary>
    /// A precondition that evaluates its delegate on the pet's blackboard; a null evaluator always
    /// passes.
    /// </summary>
    internal class FPrecondition : Precondition
    {
        public FPrecondition(Func<Blackboard, bool> func, string name)
        {
            m_evaluator = func;
            m_name = name == null ? string.Empty : name;
        }

        public override bool Evaluate(object context)
        {
            if (m_evaluator == null)
            {
                return true;
            }
            return m_evaluator(context as Blackboard);
        }

        private Func<Blackboard, bool> m_evaluator;
        private string m_name = string.Empty;
    };
}
