/*
 * Defines a casting state that loops the idle clip and never leaves on its own, plus a CastHandler
 * that holds cast period and effect fields.
 */
using Common;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
    /// <summary>
    /// not used!
    /// </summary>
    public class CastHandler
    {
        private float m_period = 0.0f;
        private string m_castVfx = string.Empty;
        private string m_castVfxSlot = string.Empty;
    }


    public class Casting : TransitionState
    {
        public Casting() :
            base(EntityState.Casting, EntityState.Undefined)
        {
            // Nothing for now...
        }

        protected override bool OnEnable()
        {
            m_host.Play("idle", UnityEngine.WrapMode.Loop, true, 0.2f, 1.0f, 0);
            return true;
        }

        protected override void OnDisable()
        {
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
        }

        protected override uint CheckTransImp(float _dt)
        {
            // Returning its own id keeps the FSM in Casting, so another state must be requested to
            // leave it.
            return m_id;
        }

        public override void OnAnimEvent_ActionBegin()
        {
        }
    }
}
