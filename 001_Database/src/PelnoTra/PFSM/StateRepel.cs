using UnityEngine;

namespace PelnoTra.PFSM
{
    /// <summary>
    /// 击退状态：the role is pushed to where the skill's offset effect puts it, then the state leaves.
    /// </summary>
    public class StateRepel : StateBase
    {
        public StateRepel(uint id)
            : base(id)
        {
        }

        protected override bool OnEnter()
        {
            GS2U_AttackResultEx result = m_param as GS2U_AttackResultEx;
            if (result != null && result.offsetEffect != null && Host != null)
            {
                Host.RayCastToGroundXOZ(new Vector2(result.offsetEffect.m_x, result.offsetEffect.m_y));
                result.offsetExcuted = true;
            }
            return true;
        }

        protected override bool OnUpdate(float _dt)
        {
            Leave();
            return true;
        }
    }
}
