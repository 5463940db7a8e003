namespace PelnoTra.MonsterFSM
{
    /// <summary>
    /// 怪物死亡状态：a monster that plays its dead action is knocked away by the killing blow
    /// while it dies.
    /// </summary>
    public class Dead : PelnoTra.Dead
    {
        private Monster m_monster;

        protected override bool OnEnable()
        {
            bool ret = base.OnEnable();
            m_monster = m_host as Monster;
            if (m_monster != null && m_monster.m_playDeadAction)
                m_monster.InitDyingAction();
            return ret;
        }

        protected override bool OnUpdate(float dt)
        {
            if (m_monster != null && m_monster.m_playDeadAction)
                m_monster.ActDyingAction(dt);
            return base.OnUpdate(dt);
        }
    }
}
