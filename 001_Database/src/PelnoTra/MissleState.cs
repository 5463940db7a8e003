using UnityEngine;
using PelroTo.SlotTool;
using PelroTo.VFX;

namespace PelnoTra
{
	/// <summary>
	/// Base for projectile phases that puts off returning to the pool until every projectile has
	/// landed and the action has ended.
	/// </summary>
	public class MissleState : SkillState
	{
		private bool m_markUninitialize = false;
		public bool markUninitialize
		{
			get { return m_markUninitialize; }
		}
		
		protected MissleState(Skill si) : base(si) {
		}
		
		public override void Initialize(Skill si) {
			UninitializeReal();
			base.Initialize( si );
		}

		public override bool Uninitialize() {
			bool ret = false;
			
			// The owner dying counts as the action ending, so a dead caster does not hold back the
			// release.
			if (missleFinished && (actionEnd || (owner.IsDead())))
			{
				// UninitializeReal clears the flag and the skill, so both are read before it runs.
				bool markDelete = m_markUninitialize;
				Skill s = skill;
				ret = UninitializeReal();
				if(markDelete)
				{
					SkillFactory.AddSkillState(this);
					SkillFactory.UninitializeSkill(s);
				}
			}
			else
			{
				// The request is kept and repeated from OnEnd or from the projectile's finish
				// callback.
				m_markUninitialize = true;
				ret = false;
			}
			
			return ret;
		}
		
		protected virtual bool UninitializeReal() {
			bool ret = base.Uninitialize();
			m_markUninitialize = false;
			return ret;
		}
		
		public override void OnEnd()
		{
			base.OnEnd();
			if (m_markUninitialize)
			{
				Uninitialize();
			}
		}
	}
}
