using BehaviorTree;

namespace PelnoTra.PetBT
{
    /// <summary>
    /// 宠物行为树：each frame a local pet first uses a skill it has been given, else moves (to its
    /// target or back to its host).
    /// </summary>
    public class PetBT
    {
        private Node m_root;
        private Pet m_owner;
        private Blackboard m_blackboard;

        public void Initialize(Pet owner, Blackboard blackboard)
        {
            m_owner = owner;
            m_blackboard = blackboard;
            m_root = new PrioritySelector(null, "pet"
                , new Action_UseImmediateSkill()
                , new Action_MoveTo());
        }

        public void Run()
        {
            if (m_root == null || m_blackboard == null || m_owner == null)
                return;
            if (m_root.Evaluate(m_blackboard))
            {
                m_root.Tick(m_blackboard, m_blackboard);
            }
        }

        public void Uninitialize()
        {
            if (m_root != null && m_blackboard != null)
            {
                m_root.Transition(m_blackboard);
            }
            m_root = null;
            m_blackboard = null;
            m_owner = null;
        }
    }
}
