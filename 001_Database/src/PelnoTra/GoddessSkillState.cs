/*
 * Subclasses SkillState without changing its behavior: the constructor passes the skill to the
 * base, and Initialize, Uninitialize, OnEnable, OnBegin and OnEnd only call the base versions.
 */
namespace PelnoTra
{
    public class GoddessSkillState : SkillState
    {
        public GoddessSkillState(Skill skill)
            : base(skill)
        {
        }
        public override void Initialize(Skill si)
        {
            base.Initialize(si);
        }

        public override bool Uninitialize()
        {
            return base.Uninitialize();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnBegin()
        {
            base.OnBegin();
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
